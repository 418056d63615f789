/*
 * Declares an empty class with no members in this namespace.
 */
using Startup;

namespace Placeholders
{
    class Placeholder
    {
        
    }
}
