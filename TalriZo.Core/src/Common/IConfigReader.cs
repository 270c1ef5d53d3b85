/*
 * Contract for reading a class-typed model from a ConfigFile.
 */
using System.Net.Sockets;

namespace TalriZo.Common
{
    public interface IConfigReader<TModel> where TModel : class
    {
        TModel Read(ConfigFile config);
    }
}
