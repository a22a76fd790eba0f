/*
 * Unity component that keeps two lists of asset bundles, visible to subclasses.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleManager : MonoBehaviour
{
    protected List<AssetBundle> mLoadingAssetBundles;
    protected List<AssetBundle> mLoadedAssetBundles;
}
