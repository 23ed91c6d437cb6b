/*
 * Declares an empty public class in the Utilities namespace with no members.
 */
using Microsoft.Win32;
using System.Windows.Forms;

namespace Utilities
{
    public class RegistryClass
    {
    }
}
