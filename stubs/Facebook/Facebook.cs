// Stand-in for the Facebook SDK namespace, not the SDK: src only names it in a using line.
namespace Facebook.Unity
{
	public static class Placeholder { }
}
