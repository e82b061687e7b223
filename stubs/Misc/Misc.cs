// Stand-in for two namespaces the scripts import: Gma.Common (a common-helpers library) and
// PlayerSettings.PlayerPref (a preferences helper reached through a using alias).
namespace Gma.Common
{
	// The scripts import the namespace but call none of its members.
	public static class CommonLib
	{
	}
}

namespace PlayerSettings
{
	public static class PlayerPref
	{
	}
}
