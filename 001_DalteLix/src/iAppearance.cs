public interface iAppearance
{
    WrapperAppearance appearance { get; }
}
