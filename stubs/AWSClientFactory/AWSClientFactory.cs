// Replacement for Amazon.AWSClientFactory of the old AWS SDK (its factory is gone from the served AWSSDK.S3):
// creates the client of AWSSDK.S3.
using Amazon.S3;

namespace Amazon
{
	public static class AWSClientFactory
	{
		public static IAmazonS3 CreateAmazonS3Client(string awsAccessKey, string awsSecretAccessKey, AmazonS3Config config)
		{
			return new AmazonS3Client(awsAccessKey, awsSecretAccessKey, config);
		}
	}
}
