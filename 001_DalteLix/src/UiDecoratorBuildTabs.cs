/// <summary>
/// Top-bar tab strip with no behaviour beyond its base class.
/// </summary>
public class UiDecoratorBuildTabs : UIComponentTopBarTabs {}
