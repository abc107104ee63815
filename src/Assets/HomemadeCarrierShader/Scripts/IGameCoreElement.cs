public interface IGameCoreElement
{
}
