// Stand-in for the Prime31 plugins' namespace, not the plugins: src only names it in a using line.
namespace Prime31
{
	public static class Placeholder { }
}
