namespace fwp.verbosity
{
    public static class verbz
    {
    }
}
