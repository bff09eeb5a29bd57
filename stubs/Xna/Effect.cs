// Stand-in for XNA Framework 3.1 effects: no shader is compiled or run. An effect's parameters are
// the global uniforms that its source declares, and its passes are its first technique's passes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum CompilerOptions { None }

    public struct CompiledEffect
    {
        private readonly byte[] effectCode;

        internal CompiledEffect(byte[] effectCode, string errorsAndWarnings)
        {
            this.effectCode = effectCode;
            ErrorsAndWarnings = errorsAndWarnings;
        }

        public bool Success { get { return effectCode != null; } }
        public string ErrorsAndWarnings { get; private set; }

        public byte[] GetEffectCode() { return effectCode; }
    }

    public class Effect
    {
        public Effect(GraphicsDevice graphicsDevice, byte[] effectCode, CompilerOptions options, object effectPool)
        {
            // Reads the bytes as effect source text, unlike XNA, where this constructor takes byte
            // code from the shader compiler.
            string source = Regex.Replace(Encoding.ASCII.GetString(effectCode), @"//[^\n]*|/\*.*?\*/", " ", RegexOptions.Singleline);

            Match technique = Regex.Match(source, @"\btechnique\w*\b[^{]*\{((?:[^{}]|\{[^{}]*\})*)\}");
            if (!technique.Success) throw new InvalidOperationException("The effect declares no technique.");
            CurrentTechnique = new EffectTechnique();
            foreach (Match pass in Regex.Matches(technique.Groups[1].Value, @"\bpass\b")) CurrentTechnique.Passes.Add(new EffectPass());

            // Drop every block with its header (functions, structs, techniques), innermost first;
            // what stays at the top level are the global declarations.
            while (source.Contains("{")) source = Regex.Replace(source, @"[^;{}]*\{[^{}]*\}", "");
            Parameters = new EffectParameterCollection(source.Split(';')
                .Select(declaration => Regex.Match(declaration, @"^\s*(?:uniform\s+)?\w+\s+(\w+)\s*(?:\[\s*(\d+)\s*\])?"))
                .Where(match => match.Success)
                .Select(match => new EffectParameter(match.Groups[1].Value, match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : 0)));
        }

        /// <summary>Fails, with no code, where the source is not one that this stand-in can read.</summary>
        public static CompiledEffect CompileEffectFromSource(string effectFileSource, object preprocessorDefines, object includeHandler, CompilerOptions options, TargetPlatform platform)
        {
            byte[] effectCode = Encoding.ASCII.GetBytes(effectFileSource);
            // Only checks that a technique is declared, so HLSL errors that XNA's compiler would
            // report pass here.
            try { new Effect(null, effectCode, options, null); }
            catch (InvalidOperationException e) { return new CompiledEffect(null, e.Message); }
            return new CompiledEffect(effectCode, "");
        }

        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechnique CurrentTechnique { get; private set; }

        /// <summary>
        /// Begin and End do nothing here, while XNA uses them to bracket drawing with the current
        /// technique.
        /// </summary>
        public void Begin() { }
        public void Begin(SaveStateMode saveStateMode) { }
        public void End() { }
    }

    public class EffectTechnique
    {
        public EffectTechnique()
        {
            Passes = new List<EffectPass>();
        }

        public List<EffectPass> Passes { get; private set; }
    }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectParameterCollection
    {
        private readonly List<EffectParameter> parameters;

        internal EffectParameterCollection(IEnumerable<EffectParameter> parameters)
        {
            this.parameters = parameters.ToList();
        }

        public int Count { get { return parameters.Count; } }

        /// <summary>The parameter of that name, or null where the effect declares none.</summary>
        public EffectParameter this[string name]
        {
            get { return parameters.FirstOrDefault(parameter => parameter.Name == name); }
        }
    }

    public class EffectParameter
    {
        internal EffectParameter(string name, int elementCount)
        {
            Name = name;
            Elements = new EffectParameterCollection(Enumerable.Range(0, elementCount).Select(i => new EffectParameter(name + "[" + i + "]", 0)));
        }

        public string Name { get; private set; }
        public EffectParameterCollection Elements { get; private set; }
        internal object Value { get; private set; }

        public void SetValue(object value)
        {
            Value = value;
        }
    }
}
