/*
 * Loads an effect whose source is embedded in the executing assembly: it reads the resource bytes,
 * decodes them as text, compiles them for Windows and builds an Effect on the given device. The
 * stream, bytes, text and compile result live in shared static fields that each call overwrites.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Graphics;

namespace TelvaTra
{
    static class ResourceLoader
    {
        private static Assembly asm;
        private static Stream stream;
        private static byte[] byteData;
        private static string stringData;
        private static ASCIIEncoding encoder;
        private static CompiledEffect compiledEffect;

        static ResourceLoader()
        {
            asm = Assembly.GetExecutingAssembly();
            encoder = new ASCIIEncoding();
        }

        public static Effect loadEffect(GraphicsDevice dev, String resource)
        {
            // Manifest names carry the namespace prefix, so "Laser.fx" is looked up as
            // "TelvaTra.Laser.fx".
            stream = asm.GetManifestResourceStream("TelvaTra." + resource);

            // An unknown resource name makes the stream null, so this line throws.
            byteData = new byte[stream.Length];
            stream.Read(byteData, 0, (int)stream.Length);
            stream.Close();
            // ASCII decoding turns any byte above 127 into '?', so shader source must be plain
            // ASCII.
            stringData = encoder.GetString(byteData);

            // Compilation runs outside the try block, so its exceptions and errors reach the caller
            // instead of the message box.
            compiledEffect = Effect.CompileEffectFromSource(stringData, null, null, CompilerOptions.None, Microsoft.Xna.Framework.TargetPlatform.Windows);
            if (!compiledEffect.Success)
                throw new InvalidOperationException(compiledEffect.ErrorsAndWarnings);

            try
            {
                return new Effect(dev, compiledEffect.GetEffectCode(), CompilerOptions.None, null);
            }
            catch (Exception e)
            {
                // Only device-side creation failures are shown here, and the caller then receives
                // null.
                MessageBox.Show(e.Message);
                return null;
            }
        }
    }
}
