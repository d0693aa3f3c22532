// The editor tools import the namespace gq; none of its types is used by them.
namespace gq
{
}
