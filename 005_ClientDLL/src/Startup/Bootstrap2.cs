/*
 * Declares an empty class with no members in this namespace.
 */
namespace Startup
{
    class Bootstrap2
    {
      
    }
}
