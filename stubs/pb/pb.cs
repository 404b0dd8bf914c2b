// Stand-in for the `pb` (protobuf) namespace that src/App/Net/TableLoader.cs imports without using
// anything from it: one placeholder type so the import resolves.
namespace pb
{
	public static class Placeholder { }
}
