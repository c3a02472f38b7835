/*
 * Builds the SMO repository for a config, so connecting and finding the database both happen
 * inside Create.
 */
using DBScripter.Data;
using DBScripter.Domain;

namespace DBScripter.Service.Factory
{
    public class RepositoryFactoryHandler : IFactoryHandler<ScripterConfig, IRepository>
    {
        public IRepository Create(ScripterConfig input)
        {
            return new SmoRepository(input);
        }
    }
}
