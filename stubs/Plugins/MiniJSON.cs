// Stand-in for the MiniJSON plug-in of the Facebook SDK: two scripts name its namespace in a using
// line and call nothing in it, so only the namespace is here.
namespace Facebook.MiniJSON
{
}
