/*
 * Reads a locally cached JSON config and maps it to a model. A missing or blank file yields null;
 * anything else is deserialized with Json.NET into TDto and passed through the mapper. Parse
 * errors are not caught here and reach the caller.
 */
namespace TalriZo.Common
{
    using System;
    using System.IO;
    using System.Text;
    using Newtonsoft.Json;

    public class ConfigReader<TDto, TModel> : IConfigReader<TModel> where TModel: class
    {
        private readonly Func<TDto, TModel> _mapper;

        public ConfigReader(Func<TDto, TModel> mapper)
        {
            _mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
        }

        public TModel Read(ConfigFile config)
        {
            if (!File.Exists(config.GetLocalPath()))
            {
                return null;
            }

            var content = File.ReadAllText(config.GetLocalPath(), Encoding.UTF8);
            if (string.IsNullOrWhiteSpace(content))
            {
                return null;
            }

            var dto = JsonConvert.DeserializeObject<TDto>(content);
            return _mapper(dto);
        }
    }
}
