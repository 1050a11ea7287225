/*
 * Reads an embedded resource of this assembly into a byte array by its manifest name. It returns
 * null when the name is null or no such resource exists.
 */
using System.Reflection;

namespace IxleTia.Images
{
    public struct Resources
    {
        public static byte[] GetBytes(string name)
        {
            if (name != null)
            {
                using (var str = typeof(Resources).GetTypeInfo().Assembly.GetManifestResourceStream(name))
                {
                    if (str == null)
                    {
                        return null;
                    }

                    var data = new byte[str.Length];
                    str.Read(data, 0, data.Length);
                    return data;
                }
            }
            return null;
        }

    }
}
