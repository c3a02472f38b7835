/*
 * Contract for builders that turn one input value into one output value.
 */
namespace DBScripter.Service.Factory
{
    public interface IFactoryHandler<TIn, TOut>
    {
        TOut Create(TIn input);
    }
}
