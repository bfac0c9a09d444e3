// Stand-in for the ads / network helper classes (not available here): only named by using-aliases in src, never called.
public static class FuncAdsVideo { }
public static class FuncAdsReward { }
public static class FuncNetwork { }
