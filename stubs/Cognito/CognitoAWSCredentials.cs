// Stands in for Amazon.CognitoIdentity's CognitoAWSCredentials (the AWSSDK.CognitoIdentity
// package, not referenced): instead of asking an identity pool for temporary credentials it
// hands out fixed test credentials, which the S3 stand-in accepts without checking.
using Amazon;
using Amazon.Runtime;

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials : AWSCredentials
    {
        private static readonly ImmutableCredentials testCredentials = new ImmutableCredentials("test", "test", null);

        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
        }

        public override ImmutableCredentials GetCredentials() => testCredentials;
    }
}
