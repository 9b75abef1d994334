// Stand-ins for the Houdini Engine plug-in's classes that ProceduralCreatureBehaviour declares: empty.
public class HoudiniParms { }

public class HoudiniApiAssetAccessorExample { }
