/// <summary>
/// Holds every loaded GridData, tracks which one is shown, and sends it to one of two renderer
/// components attached to the "Grid" object. A grid whose zStepArrayRaw is null goes to the 2D
/// renderer, and any other grid goes to the 3D renderer. SetGrid is the only place the shown grid
/// changes. It ends playback, saves the dial prefs and the outgoing grid's camera, then loads the
/// new grid's camera and passes its data to the chosen renderer. Initialise must run first, and the
/// pass-through accessors assume a current renderer exists.
/// </summary>
public static class GridManager {
    public static System.Collections.Generic.List<GridData> mGridList;
    private static GridData mCurrentGrid;
    private static GridRenderer mCurrentRenderer;
    private static GridRenderer2D mRenderer2D;
    public static GridRenderer3D mRenderer3D;
    public static bool gridDataLoaded;
    /// <summary>
    /// Holds the result of the latest MenuManager.SweepMenus call, which CanManipGrid returns
    /// unchanged.
    /// </summary>
    private static bool mbMenuClick;
    public static void Initialise() {
        mCurrentRenderer = null;
        mbMenuClick = false;
        gridDataLoaded = false;
        mGridList = new System.Collections.Generic.List<GridData>();
        UnityEngine.TextMesh textMesh = UnityEngine.GameObject.Find("Graph Text").GetComponent<UnityEngine.TextMesh>();
        textMesh.text = string.Empty;
        textMesh = UnityEngine.GameObject.Find("ZLabelText").GetComponent<UnityEngine.TextMesh>();
        textMesh.text = string.Empty;
        textMesh = UnityEngine.GameObject.Find("XLabelText").GetComponent<UnityEngine.TextMesh>();
        textMesh.text = string.Empty;
        textMesh = UnityEngine.GameObject.Find("ZLabelText2").GetComponent<UnityEngine.TextMesh>();
        textMesh.text = string.Empty;
        textMesh = UnityEngine.GameObject.Find("XLabelText2").GetComponent<UnityEngine.TextMesh>();
        textMesh.text = string.Empty;
        // Both renderers are added once and stay on "Grid". Switching grids only changes which of
        // them is current and holds data.
        mRenderer2D = UnityEngine.GameObject.Find("Grid").AddComponent<GridRenderer2D>();
        mRenderer3D = UnityEngine.GameObject.Find("Grid").AddComponent<GridRenderer3D>();
    }
    public static void Update() {
        mbMenuClick = MenuManager.SweepMenus();
        foreach (GridData grid in mGridList) {
            grid.Update();
        }
    }
    public static bool CanManipGrid() {
        return mbMenuClick;
    }
    public static GridData CreateGrid(GridData data) {
        mGridList.Add(data);
        return data;
    }
    /// <summary>
    /// Returns null when no grid is shown.
    /// </summary>
    public static UnityEngine.GameObject GetLerpData() {
        if (mCurrentRenderer != null) {
            return mCurrentRenderer.lerpPoint;
        }
        return null;
    }
    public static bool IsGridActive() {
        return !(mCurrentGrid == null);
    }
    public static bool IsGrid2D() {
        if (mCurrentGrid == null) {
            return false;
        }
        // Whether a grid is 2D or 3D depends only on whether zStepArrayRaw is null. With no
        // current grid, both this check and IsGrid3D return false.
        return mCurrentGrid.zStepArrayRaw == null;
    }
    public static bool IsGrid3D() {
        if (mCurrentGrid == null) {
            return false;
        }
        return !(mCurrentGrid.zStepArrayRaw == null);
    }
    public static void SavePrefs() {
        UnityEngine.PlayerPrefs.SetString("labelAllPoints", !GridFlags.labelAllPoints ? "false" : "true");
    }
    public static void RemoveGrid(int gridIndex) {
        // If the grid being removed is the one shown, it is deselected first so its renderer
        // releases the data. An out-of-range index throws from the list indexer.
        if (mCurrentGrid == mGridList[gridIndex]) {
            SetGrid(-1);
        }
        mGridList.Remove(mGridList[gridIndex]);
    }
    public static void RemoveAllGrids() {
        SetGrid(-1);
        // mCurrentGrid is also cleared here directly, because SetGrid returns early without
        // changing anything when the list is empty.
        mCurrentGrid = null;
        mGridList.Clear();
    }
    public static void SetGrid(int gridIndex) {
        // With no grids loaded, the call does nothing, and even playback stays as it is.
        if (mGridList.Count == 0) {
            return;
        }
        GridFlags.playbackMode = false;
        PlaybackManager playbackManager = UnityEngine.GameObject.Find("Grid").GetComponent<PlaybackManager>();
        if (playbackManager != null) {
            playbackManager.ReleasePlaybackData();
            UnityEngine.Object.Destroy(playbackManager);
        }
        // Any index outside the list, usually -1, deselects the grid. The dial layout is saved
        // before the dials are hidden, so the next selection can restore it.
        if (gridIndex < 0 || gridIndex >= mGridList.Count) {
            if (mCurrentRenderer != null) {
                mCurrentRenderer.ReleaseGridData();
            }
            mCurrentGrid = null;
            mCurrentRenderer = null;
            DialManager.SavePrefs();
            DialManager.HideAll();
        } else {
            // Selecting the grid that is already shown returns here, but only after playback has
            // already been torn down above.
            if (mCurrentGrid == mGridList[gridIndex]) {
                return;
            }
            // While mCurrentGrid still points to the outgoing grid, IsGrid2D and IndexOf describe
            // that grid. This is why its camera is saved before the reassignment below.
            if (mCurrentRenderer != null) {
                DialManager.SavePrefs();
                mCurrentRenderer.ReleaseGridData();
                if (IsGrid2D()) {
                    UIManager.Save2DCamera(mGridList.IndexOf(mCurrentGrid));
                } else {
                    UIManager.Save3DCamera(mGridList.IndexOf(mCurrentGrid));
                }
            } else {
                // No renderer means no grid was shown, so the dials are loaded from prefs instead
                // of being carried over.
                DialManager.LoadPrefs();
            }
            mCurrentGrid = mGridList[gridIndex];
            if (mCurrentGrid.zStepArrayRaw == null) {
                mCurrentRenderer = mRenderer2D;
                UIManager.Load2DCamera(gridIndex);
            } else {
                mCurrentRenderer = mRenderer3D;
                UIManager.Load3DCamera(gridIndex);
            }
            mCurrentRenderer.LoadGridData(mCurrentGrid);
        }
    }
    public static int GetNumXSteps() {
        return mCurrentRenderer.vx;
    }
    public static int GetNumZSteps() {
        // Only valid while a 3D grid is current: with the 2D renderer the cast throws
        // InvalidCastException, and with no renderer, reading vy throws NullReferenceException.
        // The same applies to GetMaxHeight, HandleDragZ and HandleAxisZ.
        return ((GridRenderer3D)mCurrentRenderer).vy;
    }
    public static float GetMaxWidth() {
        return mCurrentRenderer.maxWidth;
    }
    public static float GetMaxHeight() {
        return ((GridRenderer3D)mCurrentRenderer).maxHeight;
    }
    public static void SetGridManipMode(bool isActive) {
        if (mCurrentRenderer != null) {
            mCurrentRenderer.SetGridManipMode(isActive);
        }
    }
    public static void ReleaseGridData() {
        if (mCurrentRenderer != null) {
            mCurrentRenderer.ReleaseGridData();
        }
    }
    public static void HandleDragX(int x) {
        mCurrentRenderer.HandleDragX(x);
    }
    public static void HandleDragZ(int z) {
        ((GridRenderer3D)mCurrentRenderer).HandleDragZ(z);
    }
    public static void HandleAxisX(int x, bool isSelected) {
        mCurrentRenderer.HandleAxisX(x, isSelected);
    }
    public static void HandleAxisZ(int z, bool isSelected) {
        ((GridRenderer3D)mCurrentRenderer).HandleAxisZ(z, isSelected);
    }
}
