namespace KnotMaker.Enums
{
    public enum Dashes { }

    public enum SelectorThickness { }
}
