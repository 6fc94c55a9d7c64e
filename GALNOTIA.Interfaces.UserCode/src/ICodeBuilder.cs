using System;
using System.CodeDom.Compiler;

namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// Compiles the user's code
    /// </summary>
    public interface ICodeBuilder
    {
        event Action<CompilerResults> CodeCompiled;

        void CompileCode();
    }
}
