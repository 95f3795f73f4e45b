/*
 * Provides a FeatureBase subtype whose IsEnabled is fixed at false.
 */
namespace App.Connections
{
	public class DisabledFeature : FeatureBase
	{
		public override bool IsEnabled
		{
			get
			{
				// No condition is checked, so the result never changes.
				return false;
			}
		}
	}
}
