/// <summary>
/// A Unity component that starts the managers, runs their per-frame updates, and passes data
/// between the serial ECU link, a UDP listener and the grid display. Two background threads feed
/// it. One saves live log data every 500 ms, and the other blocks on UDP receives and hands the
/// newest packet to Update through a volatile flag. Update handles, in order: menus, grids, UI,
/// dial alarms, a one-time grid selection, the result of the ECU-load dialog, live and dyno
/// packets, and at most one outgoing ECU command. OnGUI draws prompts whose buttons set flags that
/// Update acts on.
/// </summary>
public class Main : UnityEngine.MonoBehaviour {
    public bool mapLoaded;
    private bool loadSerialConfigData;
    private bool showLoadEEPROMMenu;
    public VelroTroEngineSimulator_001 engineSimulator = new VelroTroEngineSimulator_001();
    private System.Threading.Thread logThread;
    /// <summary>
    /// Start reads this field when it opens the UDP socket, so a value set in the inspector takes
    /// effect only if it is set before Start runs.
    /// </summary>
    public int port = 8001;
    private System.Threading.Thread receiveThread;
    private System.Net.Sockets.UdpClient client;
    /// <summary>
    /// The receive thread clears this flag, writes the packet, and then sets it again. Update
    /// consumes the packet and clears the flag, so only the latest packet is ever kept.
    /// </summary>
    private volatile bool newUDPData;
    /// <summary>
    /// The receive thread records its state here: 1 while its loop runs, 2 after a normal exit, 5
    /// on interrupt, and 4 on any other exception.
    /// </summary>
    private volatile int UDPRunning;
    public string lastReceivedUDPPacket = string.Empty;
    private bool runUDP = true;
    private bool runLogThread = true;
    private void callSerial() {
        if (VelrotroConfigDataHandler.serialHandler != null) {
            VelrotroConfigDataHandler.serialHandler.ProcessNewSerialData();
        }
    }
    private void SimulateSerialData() {
        if (GridFlags.simulateDataLogger) {
            VelroTroLiveDataManager_001.ProcessNewLiveDataPacket(engineSimulator.SimulateEngine());
        }
    }
    private void SaveLogData() {
        while (runLogThread) {
            VelroTroLiveDataManager_001.SaveLogData();
            // Runs on the background log thread until OnDestroy clears runLogThread. The check
            // happens only once per 500 ms sleep.
            System.Threading.Thread.Sleep(500);
        }
    }
    private void OnDestroy() {
        runLogThread = false;
        runUDP = false;
        if (receiveThread != null) {
            receiveThread.Interrupt();
        }
        // Closing the socket ends a blocking Receive with an exception, which lets the receive
        // thread leave its loop.
        if (client != null) {
            client.Close();
            UnityEngine.Debug.Log("UDP client closed");
        }
        UnityEngine.Debug.Log("UDP State: " + UDPRunning);
        if (receiveThread != null) {
            receiveThread.Abort();
        }
    }
    /// <summary>
    /// Order matters here: DialManager.LoadPrefs needs DialManager.Initialise to have run. The
    /// first Update also calls SetGrid(0), which loads the dial prefs again, but LoadPrefs clears
    /// the existing dials first, so they are not duplicated.
    /// </summary>
    private void Awake() {
        UnityEngine.Application.runInBackground = true;
        UnityEngine.Application.targetFrameRate = 30;
        VelroTroLiveDataManager_001.Initialise();
        GridManager.Initialise();
        MenuManager.Initialise();
        DialManager.Initialise();
        UIManager.Initialise();
        DialManager.LoadPrefs();
    }
    private void ReceiveData() {
        try {
            UDPRunning = 1;
            System.Net.IPEndPoint remoteEndPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);
            while (runUDP) {
                byte[] data = client.Receive(ref remoteEndPoint);
                if (data != null) {
                    newUDPData = false;
                    lastReceivedUDPPacket = System.Text.Encoding.UTF8.GetString(data);
                    newUDPData = true;
                    GridFlags.UDPPackets++;
                }
            }
            UDPRunning = 2;
        } catch (System.Threading.ThreadInterruptedException) {
            UDPRunning = 5;
        } catch (System.Exception) {
            UDPRunning = 4;
        }
    }
    private void Start() {
        logThread = new System.Threading.Thread(new System.Threading.ThreadStart(SaveLogData));
        logThread.IsBackground = true;
        logThread.Start();
        // Polls the serial handler for new data on a 0.01 s repeat, running on the main thread.
        base.InvokeRepeating("callSerial", 0f, 0.01f);
        try {
            // If the port cannot be bound, the app keeps running without UDP, and dyno packets
            // never arrive.
            client = new System.Net.Sockets.UdpClient(port);
            receiveThread = new System.Threading.Thread(new System.Threading.ThreadStart(ReceiveData));
            receiveThread.IsBackground = true;
            receiveThread.Start();
        } catch (System.Exception) {
            UnityEngine.Debug.Log("UDP Failed");
        }
        if (GridFlags.simulateDataLogger) {
            base.InvokeRepeating("SimulateSerialData", 0f, 0.05f);
        }
        // A serial link opens at startup only if a COM port name was saved earlier.
        if (UnityEngine.PlayerPrefs.GetString("COMPORT") != string.Empty) {
            VelrotroConfigDataHandler.serialHandler = new VelroTroECUInterface_001(UnityEngine.PlayerPrefs.GetString("COMPORT"), VelroTroSerialConstants_001.baudRate);
        }
        if (UDPRunning == 1) {
            UnityEngine.Debug.Log("UDP Running");
        }
    }
    private void Update() {
        MenuManager.Update();
        GridManager.Update();
        UIManager.Update();
        DialManager.CheckAlarms();
        // Pressing P creates a handler with an empty port name, but only when there is none or its
        // port is not open.
        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.P)) {
            if (VelrotroConfigDataHandler.serialHandler == null || !VelrotroConfigDataHandler.serialHandler.SerialPortIsOpen) {
                VelrotroConfigDataHandler.serialHandler = new VelroTroECUInterface_001(string.Empty, VelroTroSerialConstants_001.baudRate);
            }
        }
        // This runs once, on the first frame, after every manager's Awake setup is done.
        // SetGrid(0) does nothing if no grids are loaded yet.
        if (!GridManager.gridDataLoaded) {
            GridManager.gridDataLoaded = true;
            GridManager.SetGrid(0);
            OptionsMenu optionsMenu = UnityEngine.GameObject.Find("Grid").GetComponent<OptionsMenu>();
            if (optionsMenu != null) {
                optionsMenu.ReloadData();
            }
        }
        // When the handler reports that EEPROM data was received, the load prompt opens, and the
        // handler's flag is cleared so the prompt is raised only once.
        if (VelrotroConfigDataHandler.serialHandler != null && VelrotroConfigDataHandler.serialHandler.eepromReceivedPub) {
            showLoadEEPROMMenu = true;
            VelrotroConfigDataHandler.serialHandler.eepromReceivedPub = false;
        }
        // Set by the "Load ECU" button in OnGUI. The existing grids are always removed, even when
        // the serial config yields no grids, and the link is then marked as synced.
        if (loadSerialConfigData) {
            loadSerialConfigData = false;
            System.Collections.Generic.List<GridData> grids = VelrotroConfigDataHandler.GetDataGridsFromSerialConfigData();
            GridManager.RemoveAllGrids();
            if (grids != null) {
                foreach (GridData grid in grids) {
                    GridManager.CreateGrid(grid);
                }
                GridManager.SetGrid(0);
                OptionsMenu optionsMenu = UnityEngine.GameObject.Find("Grid").GetComponent<OptionsMenu>();
                if (optionsMenu != null) {
                    optionsMenu.ReloadData();
                }
            }
            GridFlags.syncedWithECU = true;
            // A mismatch only shows the warning box. Loading still goes ahead.
            if (!GridFlags.ECUCodeVersion.Equals("65108")) {
                GridFlags.message = true;
                GridFlags.messageText = "WARNING: ECU/3D Tune Version Mismatch";
            }
        }
        if (VelrotroConfigDataHandler.serialHandler != null && VelrotroConfigDataHandler.serialHandler.LiveDataPacketReceived) {
            VelroTroLiveDataManager_001.ProcessNewLiveDataPacket(VelrotroConfigDataHandler.serialHandler.LiveDataPacket);
        }
        // Dyno packets are only used while the dyno interface is enabled. Otherwise the flag stays
        // set, and newer packets overwrite the old one.
        if (newUDPData && GridFlags.dynoInterfaceEnabled) {
            VelroTroLiveDataManager_001.ProcessDynoDataPacket(lastReceivedUDPPacket);
            newUDPData = false;
        }
        // At most one command goes out per frame, and only while the ECU is not busy. Pending grid
        // edits come first, then an EEPROM save request, then a live data poll. Edits wait while
        // an arrow key is held, so a held adjustment is sent once the key is released.
        if (GridFlags.syncedWithECU && VelrotroConfigDataHandler.serialHandler != null && !VelrotroConfigDataHandler.serialHandler.ECUProcessingCommand) {
            if (GridFlags.mTuningMode && GridFlags.gridDataChanged && !UnityEngine.Input.GetKey(UnityEngine.KeyCode.DownArrow) && !UnityEngine.Input.GetKey(UnityEngine.KeyCode.UpArrow)) {
                VelrotroConfigDataHandler.serialHandler.UpdateConfigData(VelrotroConfigDataHandler.activeConfigData);
                GridFlags.gridDataChanged = false;
                UnityEngine.Debug.Log("Auto Update EEPROM");
            } else if (MenuManager.saveEEPROMRequest) {
                UnityEngine.Debug.Log("Save EEPROM Request.");
                VelrotroConfigDataHandler.serialHandler.SaveConfigDataToEEPROM();
                MenuManager.saveEEPROMRequest = false;
            } else if (VelrotroConfigDataHandler.serialHandler != null && !VelrotroConfigDataHandler.serialHandler.SerialPortError && !VelrotroConfigDataHandler.serialHandler.ECUProcessingCommand) {
                VelrotroConfigDataHandler.serialHandler.GetLiveData();
            }
        }
    }
    private void OnGUI() {
        // The ECU prompt takes priority over the message box, so only one box is shown at a time.
        // Both are 200×50 boxes centred on the screen.
        if (showLoadEEPROMMenu) {
            UnityEngine.GUI.depth = 0;
            UnityEngine.GUI.Box(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 100, UnityEngine.Screen.height / 2 - 25, 200f, 50f), "ECU Connected");
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 95, UnityEngine.Screen.height / 2, 90f, 20f), "Load ECU")) {
                loadSerialConfigData = true;
                showLoadEEPROMMenu = false;
            }
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width / 2 + 5, UnityEngine.Screen.height / 2, 90f, 20f), "Cancel")) {
                showLoadEEPROMMenu = false;
            }
        } else if (GridFlags.message) {
            UnityEngine.GUI.depth = 0;
            UnityEngine.GUI.Box(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 100, UnityEngine.Screen.height / 2 - 25, 200f, 50f), GridFlags.messageText);
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 55, UnityEngine.Screen.height / 2, 90f, 20f), "OK")) {
                GridFlags.message = false;
            }
        }
    }
}
