/*
 * Talks to an ECU over a serial link with a request-and-reply protocol: each packet starts with a
 * header giving its size and a checksum, and only one request may be waiting for a reply at a
 * time. The constructor opens the named port, or tries each port the system reports. It sends an
 * ECU data request and keeps the first port that answers. Callers then poll ProcessNewSerialData,
 * which collects incoming bytes, decodes the header, and acts on the command byte once the
 * declared size has arrived. The request methods build a header and pass it to SendPacket, which
 * stamps the checksum and starts the reply timeout.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime.InteropServices;
using UnityEngine;

public class VelroTroECUInterface_001
{
	private SerialPort serialPort;
	private int baudRate;
	private int serialRxBufferPosition;
	/// <summary>
	/// Receive buffer, filled from index zero after each send; filling it completely is treated as
	/// an overflow error.
	/// </summary>
	private byte[] serialRxBuffer = new byte[VelroTroSerialConstants_001.serialBufferSize];
	/// <summary>
	/// The last packet sent, with its checksum filled in. A timed-out command is resent from it,
	/// and an update acknowledgement patches eeprom from its data.
	/// </summary>
	private byte[] serialTxPacket;
	private string serialPortName;

	private ushort txLRC;
	private ushort rxLRC;
	private ushort rxLRCReceived;
	public ushort crcECUFailValue;
	public ushort crcECUFailBytesReceived;
	public int sentBytes;
	private long commandStartTime;
	private int packetBytes;
	private uint packetCount;
	private int timeoutCount;

	private bool serialPortError;
	private string serialPortErrorString = "No errors detected.";
	private bool eepromReceived;
	public bool eepromReceivedPub;
	/// <summary>
	/// eeprom holds what the ECU is taken to contain and is patched as updates are acknowledged.
	/// eepromCopy is changed only when a full image is received, and ConfigData decodes it.
	/// </summary>
	private byte[] eeprom = new byte[ConfigDataConstants_001.EEPROM_SIZE];
	private byte[] eepromCopy = new byte[ConfigDataConstants_001.EEPROM_SIZE];
	/// <summary>
	/// Set by a successful write and cleared when the full reply arrives or the command times out.
	/// Every request method refuses to send while it is set.
	/// </summary>
	private bool ecuProcessingCommand;
	private bool commandHeaderReceived;
	private bool packetReceived;
	private bool liveDataPacketReceived;
	private bool ecuDataPacketReceived;
	private List<string> warningList = new List<string>();
	private bool configDataSaveToEEPROMComplete;
	private bool handlerSyncedWithECU;
	private bool updatingConfigData;
	public long serialCloseTime;

	public bool autoFetchLiveData;
	public bool autoUpdateConfigData;

	USARTCommandHeader_001 commandHeader = new USARTCommandHeader_001();
	USARTWriteToRamHeader_001 writeToRamHeader = new USARTWriteToRamHeader_001();
	USARTLiveDataPacket_001 liveDataPacket = new USARTLiveDataPacket_001();
	USARTECUDataPacket_001 ecuDataPacket = new USARTECUDataPacket_001();
	/// <summary>
	/// Config last given to UpdateConfigData; it is passed back in after each acknowledged chunk so
	/// that any remaining differing range is sent.
	/// </summary>
	ConfigurationDataLayout_001 configData;

	public string serialPortNamePublic;

	public VelroTroECUInterface_001(string _serialPortName, int _baudRate)
	{
		// Packets are turned into structs by raw byte layout, so a big endian host leaves the
		// instance unusable with the error flag set.
		if(!BitConverter.IsLittleEndian)
		{
			serialPortError = true;
			serialPortErrorString = "This system is big endian, this is currently not supported.";
			Debug.Log("system big endian");
			return;
		}	

		baudRate = _baudRate;
		serialPortError = false;
		eepromReceived = false;
		ecuProcessingCommand = false;
		commandHeaderReceived = false;
		packetReceived = false;

		string[] ports;

		// An empty name scans every port the system reports; any other name tries only that port.
		if(_serialPortName == string.Empty)
		{
			ports = SerialPort.GetPortNames();
		}
		else
		{
			ports = new string[]{_serialPortName};
		}

		foreach(string port in ports)
		{
			try
			{
				serialPortName = "\\\\.\\" + port;
				serialPort = new SerialPort(serialPortName, baudRate, Parity.None, 8, StopBits.One);
				serialRxBufferPosition = 0;
				// With a 1 ms read timeout, ReadByte throws almost at once when no byte is
				// waiting; ProcessNewSerialData ends its read loop on that exception.
				serialPort.ReadTimeout = 1;
				serialPort.WriteTimeout = 100;
				serialPort.Open();
				Debug.Log("Serial port "+serialPortName+" opened");
				serialPortError = false;
				serialPort.DiscardInBuffer();
				warningList.Add("Serial port opened sucessfully.");


				serialPortNamePublic = port;
			}
			catch
			{
				serialPortError = true;
				serialPortErrorString = "Failed to open serial port on "+serialPortName+".";
				serialPortError = true;
				CloseSerialPort();
				Debug.Log("Failed to open serial port on "+serialPortName+".");
			}

			// Probes the port by requesting ECU data, then pumping the receive loop until the
			// reply arrives, the command ends, or 20,000,000 ticks (two seconds) pass with no
			// bytes.
			if(GetECUData())
			{
				while(ecuProcessingCommand && !ecuDataPacketReceived && DateTime.Now.Ticks - commandStartTime < 20000000)
				{
					ProcessNewSerialData();
				}

				// Stops at the first port that answered. The last port in the list is not closed
				// even when it gave no answer.
				if(ecuDataPacketReceived || port == ports[ports.Length - 1])
				{
					break;
				}

				CloseSerialPort();
			}
		}
	}

	public bool SerialPortError
	{
		get
		{
			return serialPortError;
		}
	}

	public bool SerialPortIsOpen
	{
		get
		{
			return serialPort != null && serialPort.IsOpen;
		}
	}

	public bool EEPROMReceived
	{
		get
		{
			return eepromReceived;
		}
	}

	public bool ECUProcessingCommand
	{
		get
		{
			return ecuProcessingCommand;
		}
	}

	public bool CommandHeaderReceived
	{
		get
		{
			return commandHeaderReceived;
		}
	}

	public bool PacketReceived
	{
		get
		{
			return packetReceived;
		}
	}

	public int SerialRxBufferPosition
	{
		get
		{
			return serialRxBufferPosition;
		}
	}

	public USARTCommandHeader_001 CommandHeader
	{
		get
		{
			return commandHeader;
		}
	}

	public string SerialPortErrorString
	{
		get
		{
			return serialPortErrorString;
		}
	}

	public bool LiveDataPacketReceived
	{
		get
		{
			return liveDataPacketReceived;
		}
	}

	/// <summary>
	/// Reading this clears the received flag, so each live packet is reported as new only once.
	/// </summary>
	public USARTLiveDataPacket_001 LiveDataPacket
	{
		get
		{
			liveDataPacketReceived = false;
			return (USARTLiveDataPacket_001) VelroTroInteropServices.StructToStruct(liveDataPacket, typeof(USARTLiveDataPacket_001));
		}
	}

	public USARTECUDataPacket_001 ECUDataPacket
	{
		get
		{
			return (USARTECUDataPacket_001) VelroTroInteropServices.StructToStruct(ecuDataPacket, typeof(USARTECUDataPacket_001));
		}
	}



	public bool ECUDataPacketReceived
	{
		get
		{
			return ecuDataPacketReceived;
		}
	}

	public ushort TxLRC
	{
		get
		{
			return txLRC;
		}
	}

	public ushort RxLRC
	{
		get
		{
			return rxLRC;
		}
	}

	public ushort RxLRCReceived
	{
		get
		{
			return rxLRCReceived;
		}
	}	

	public bool ConfigDataSaveToEEPROMComplete
	{
		get
		{
			return configDataSaveToEEPROMComplete;
		}
	}

	public List<string> WarningsList
	{
		get
		{
			return warningList;
		}
	}	

	public bool UpdatingConfigData
	{
		get
		{
			return updatingConfigData;
		}
	}

	/// <summary>
	/// Decoded from eepromCopy on every read, so it shows the image last received from the ECU, not
	/// local updates applied afterwards.
	/// </summary>
	public ConfigurationDataLayout_001 ConfigData
	{
		get
		{
			return (ConfigurationDataLayout_001) VelroTroInteropServices.BytesToStruct(eepromCopy, typeof(ConfigurationDataLayout_001));
		}
	}

	public uint GetPacketCount
	{
		get
		{
			return packetCount;
		}
	}

	~VelroTroECUInterface_001()
	{
		if(serialPort != null)
		{
			serialPort.Close();
		}
	}

	/// <summary>
	/// Meant to be called repeatedly. Each call handles a pending error, a command timeout,
	/// draining waiting bytes and, once a whole packet is buffered, acting on it.
	/// </summary>
	public void ProcessNewSerialData()
	{
		// An error flagged elsewhere is handled here: the port is closed, the flag is cleared and
		// a connection-lost message is raised. If the port is already closed, the call just
		// returns.
		if(serialPortError == true)
		{
			if(serialPort.IsOpen == true)
			{
				Debug.Log("Closing serial port");
				Debug.Log(serialPortErrorString);
				try
				{
					CloseSerialPort();
					serialPortError = false;
					GridFlags.message = true;
					GridFlags.messageText = "ECU Connection Lost";
				}
				catch
				{
					Debug.Log("Failed to close serial port");
				}
			}

			return;
		}

		if(serialPort == null || !serialPort.IsOpen)
		{
            return;
		}

		int newBytes = 0;

		if(ecuProcessingCommand)
		{
			// After two seconds with no reply, the pending packet is resent and the timeout is
			// counted. The fourth timeout in a row marks the port as failed; a complete reply
			// resets the count.
			if(DateTime.Now.Ticks - commandStartTime > 20000000)
			{
				ecuProcessingCommand = false;
				SendPacket(serialTxPacket);
				Debug.Log("Serial: Command Timeout.");
				timeoutCount++;

				GridFlags.serialErrors++;

				if(timeoutCount > 3)
				{
					serialPortError = true;
					serialPortErrorString = "Too many timeouts";
					Debug.Log("Too many timeouts");
				}

				return;
			}
		}		

		// Reads one byte at a time until ReadByte throws. A call that receives no bytes at all
		// returns before any packet handling.
		while (true) 
		{
			try
			{
				serialRxBuffer[serialRxBufferPosition] = (byte) serialPort.ReadByte();	
				serialRxBufferPosition++;
				newBytes++;

				// Raised when the write position reaches the buffer length, so a packet can use at
				// most one byte less than the buffer size.
				if(serialRxBufferPosition == serialRxBuffer.Length)
				{
					Debug.Log("Serial: Incoming buffer overflow.");
					serialPortError = true;

					return;
				}				
			}
			catch
			{
				if(newBytes == 0)
				{
					return;
				}

				break;
			}
		}

		packetBytes += newBytes;

		// Any new bytes restart the timeout clock, so the two seconds are counted from the last
		// byte received, not from the send.
		commandStartTime = DateTime.Now.Ticks;

		// The header is decoded once, as soon as enough bytes for it are buffered. Its packetSize
		// then decides when the packet is complete.
		if( !commandHeaderReceived )
		{
			if(serialRxBufferPosition >= Marshal.SizeOf(commandHeader))
			{
				byte[] header = new byte[Marshal.SizeOf(commandHeader)];
				Array.Copy(serialRxBuffer, header, Marshal.SizeOf(commandHeader));

				commandHeader = (USARTCommandHeader_001) VelroTroInteropServices.BytesToStruct(header, typeof(USARTCommandHeader_001));

				commandHeaderReceived = true;
			}			
		}	

		if(commandHeaderReceived)
		{
			// A packet is handled only when the buffered count equals packetSize exactly.
			// Overshooting it ends the command without handling the packet.
			if(commandHeader.packetHeader.packetSize == serialRxBufferPosition)
			{
				// The checksum covers every byte after crcHeader. The computed and received values
				// are kept for the RxLRC and RxLRCReceived properties.
				byte[] packetData = new byte[commandHeader.packetHeader.packetSize - Marshal.SizeOf(commandHeader.packetHeader.crcHeader)];
				Array.Copy(serialRxBuffer, Marshal.SizeOf(commandHeader.packetHeader.crcHeader), packetData, 0, packetData.Length);

				rxLRC = VelroTroInteropServices.CalculateLRC(packetData);
				rxLRCReceived = commandHeader.packetHeader.crcHeader.crc16;

				ecuProcessingCommand = false;
				packetReceived = true;



				// A CRC failure reply is read with the write-to-RAM layout: count gives the bytes
				// the ECU received and startByte the checksum it computed. The port is then closed
				// and marked as failed.
				if(commandHeader.commandByte == (byte)USARTCommand.USARTCommand_CRCFailure)
				{
					byte[] errorPacketData = new byte[commandHeader.packetHeader.packetSize];
					Array.Copy(serialRxBuffer, errorPacketData, commandHeader.packetHeader.packetSize);
					USARTWriteToRamHeader_001 failHeader = (USARTWriteToRamHeader_001) VelroTroInteropServices.BytesToStruct(errorPacketData, typeof(USARTWriteToRamHeader_001));

					crcECUFailBytesReceived = failHeader.count;
					crcECUFailValue = failHeader.startByte;

					serialPortError = true;
					Debug.Log("Data integrity failed 2");
					serialPortErrorString = "Outgoing serial data failed integrity check. Bytes received: "+crcECUFailBytesReceived+" CRC Computed: "+crcECUFailValue;
					serialPort.Close();
					return;
				}
				packetCount++;
				timeoutCount = 0;

				if(commandHeader.commandByte == (byte)USARTCommand.USARTCommand_SendConfigData)
				{
                    Debug.Log("Serial: EEPROM Received");

					// The whole packet, header included, must be exactly EEPROM_SIZE bytes. It is
					// then copied into both eeprom and eepromCopy.
					if(serialRxBufferPosition != ConfigDataConstants_001.EEPROM_SIZE)
					{
						Debug.Log("Incorrect EEPROM size");
						serialPortError = true;
						serialPort.Close();
						return;
					}
					else
					{
						for(int i = 0; i < eeprom.Length; i++)
						{
							eeprom[i] = serialRxBuffer[i];
							eepromCopy[i] = serialRxBuffer[i];
						}
						eepromReceived = true;
						eepromReceivedPub = true;
					}

					ConfigurationDataLayout_001 eepromConfigData = (ConfigurationDataLayout_001) VelroTroInteropServices.BytesToStruct(eeprom, typeof(ConfigurationDataLayout_001));

					if( (ecuDataPacket.codeVersion != eepromConfigData.codeVersion) || (ecuDataPacket.codeTree != eepromConfigData.codeTree) )
					{
						Debug.Log("Configuration data does not match ECU code version.");
					} 

					// Marks this handler as synced while the shared syncedWithECU flag stays
					// false.
					handlerSyncedWithECU = true;
					GridFlags.syncedWithECU = false;

					// Saves an auto-save file named with the day, month and year. If that name
					// exists, "(0)", "(1)" and so on are tried in turn; write errors are ignored.
					string extension = ".augee";
					string name = "./eeprom/Auto Saves/Auto Save "+System.DateTime.Now.Day.ToString()+"."+System.DateTime.Now.Month.ToString()+"."+System.DateTime.Now.Year.ToString();
					int index = 0;
					string attempt = name + extension;

					while(System.IO.File.Exists(attempt))
					{
						attempt = name + "(" +index.ToString() + ")" + extension;
						index++;
					}

					name = attempt;

					try
					{
						System.IO.File.WriteAllBytes(name, eeprom);
					}
					catch(Exception)
					{
					}
				}

				// An update acknowledgement applies the range just sent (startByte and count from
				// its header, data after it) to eeprom. It then re-runs UpdateConfigData, which
				// sends the next differing range or marks the handler synced when none remains.
				if(commandHeader.commandByte == (byte)USARTCommand.USARTCommand_UpdateConfigData)
				{
					byte[] writeToRAMHeaderData = new byte[Marshal.SizeOf(writeToRamHeader)];
					Array.Copy(serialTxPacket, writeToRAMHeaderData, writeToRAMHeaderData.Length);
					writeToRamHeader = (USARTWriteToRamHeader_001) VelroTroInteropServices.BytesToStruct(writeToRAMHeaderData, typeof(USARTWriteToRamHeader_001));

					Array.Copy(serialTxPacket, Marshal.SizeOf(writeToRamHeader), eeprom, writeToRamHeader.startByte, writeToRamHeader.count);
					updatingConfigData = false;

					UpdateConfigData(configData);
				}

				if(commandHeader.commandByte == (byte)USARTCommand.USARTCommand_SendLiveDataPacket)
				{
					byte[] liveDataPacketData = new byte[Marshal.SizeOf(liveDataPacket)];
					Array.Copy(serialRxBuffer, liveDataPacketData, liveDataPacketData.Length);
					liveDataPacket = (USARTLiveDataPacket_001) VelroTroInteropServices.BytesToStruct(liveDataPacketData, typeof(USARTLiveDataPacket_001));

					liveDataPacketReceived = true;

					// A live packet with eepromSent at zero while synced drops the sync and
					// requests the configuration again.
					if(liveDataPacket.eepromSent == 0 && handlerSyncedWithECU)
					{
						handlerSyncedWithECU = false;
						GridFlags.syncedWithECU = false;

						eepromReceived = false;
						GetConfigData();
					}
				}					

				if(commandHeader.commandByte == (byte)USARTCommand.USARTCommand_SendECUData)
				{
					byte[] ecuDataPacketData = new byte[Marshal.SizeOf(ecuDataPacket)];
					Array.Copy(serialRxBuffer, ecuDataPacketData, ecuDataPacketData.Length);
					ecuDataPacket = (USARTECUDataPacket_001) VelroTroInteropServices.BytesToStruct(ecuDataPacketData, typeof(USARTECUDataPacket_001));

					ecuDataPacketReceived = true;		
					Debug.Log("ECU Data Packet Received. Code Version: "+ecuDataPacket.codeVersion+" Code Tree: "+ecuDataPacket.codeTree+" Config Layout: "+ecuDataPacket.configDataLayout);

					GridFlags.ECUCodeVersion = ecuDataPacket.codeVersion.ToString();
					GridFlags.ECUCodeTree = ecuDataPacket.codeTree.ToString();
					GridFlags.ECUConfigDataLayoutVersion = ecuDataPacket.configDataLayout.ToString();

					// At startup the ECU data reply leads to a config request, so the usual order
					// is ECU data, then configuration.
					if(handlerSyncedWithECU == false)
					{
						GetConfigData();
					}
				}

				if(commandHeader.commandByte == (byte)USARTCommand.USARTCommand_SaveConfigToEEPROM)
				{
					configDataSaveToEEPROMComplete = true;
				}
			}
			else if(commandHeader.packetHeader.packetSize < serialRxBufferPosition)
			{
                Debug.Log("Too many bytes received");
				ecuProcessingCommand = false;
			}
		}
	}

	/// <summary>
	/// Closes the port and records when. Any exception is swallowed, including the one thrown when
	/// no port was ever created.
	/// </summary>
	public void CloseSerialPort()
	{
		try 
		{
			serialPort.Close();
			serialCloseTime = DateTime.Now.Ticks;
		}
		catch
		{

		}
	}

	/// <summary>
	/// sendData must begin with a command header whose packetSize is already set. The checksum is
	/// written into the caller's array itself.
	/// </summary>
	private bool SendPacket(byte[] sendData)
	{		
		if(serialPortError || ECUProcessingCommand)
		{
			return false;
		}

		if(sendData.Length > VelroTroSerialConstants_001.ECURxBufferSize)
		{
			return false;
		}

		// The LRC is computed over every byte after crcHeader. For a packet of length L with an
		// N-byte crcHeader, that is bytes N to L-1.
		byte[] data = new byte[sendData.Length - Marshal.SizeOf(commandHeader.packetHeader.crcHeader)];
		Array.Copy(sendData, Marshal.SizeOf(commandHeader.packetHeader.crcHeader), data, 0, data.Length);

		ushort lrc = VelroTroInteropServices.CalculateLRC(data);
		txLRC = lrc;

		byte[] commandHeaderData = new byte[Marshal.SizeOf(commandHeader)];
		Array.Copy(sendData, commandHeaderData, commandHeaderData.Length);

		USARTCommandHeader_001 header = (USARTCommandHeader_001) VelroTroInteropServices.BytesToStruct(commandHeaderData, typeof(USARTCommandHeader_001));
		header.packetHeader.crcHeader.crc16 = lrc;

		commandHeaderData = VelroTroInteropServices.StructToBytes(header);

		Array.Copy(commandHeaderData, sendData ,commandHeaderData.Length);

		serialTxPacket = (byte[]) sendData.Clone();
		sentBytes = serialTxPacket.Length;		

		// Tries the write up to three times. On success it resets the receive state for the reply,
		// so bytes buffered earlier are overwritten.
		for(int i = 0; i < 3; i++)
		{
			try
			{
				serialPort.Write(serialTxPacket, 0, serialTxPacket.Length);

				ecuProcessingCommand = true;
				commandStartTime = DateTime.Now.Ticks;
				commandHeaderReceived = false;
				serialRxBufferPosition = 0;
				packetBytes = 0;

				return true;
			}
			catch
			{
                Debug.Log("Serial Packet Failed to send. Attempt: " + i);
				try
				{
					serialPort.DiscardOutBuffer();

				}
				catch
				{
                    Debug.Log("Failed to discard out buffer");
				}
				continue;
			}
		}

		// All three writes failed, so the port is marked as failed and closed.
		Debug.Log("Failed to send serial packet. Closing serial port.");
		serialPortError = true;

		try
		{
			serialPort.Close();
		}
		catch
		{
			Debug.Log("Failed to close serial port");
		}

		return false;
	}

	/// <summary>
	/// Requests the full configuration image with a bare header whose packetSize is the header
	/// size. EEPROMReceived stays false until the reply arrives.
	/// </summary>
	public bool GetConfigData()
	{
		if(serialPortError || ECUProcessingCommand)
		{
			return false;
		}		

		commandHeader = new USARTCommandHeader_001();	
		commandHeader.commandByte = (byte)USARTCommand.USARTCommand_SendConfigData;
		commandHeader.packetHeader.crcHeader.startZeroByte = 0x00;
		commandHeader.packetHeader.packetSize = (ushort) Marshal.SizeOf(commandHeader);

		byte[] commandHeaderData = VelroTroInteropServices.StructToBytes(commandHeader);
		eepromReceived = false;
		Debug.Log("Fetching EEPROM");

		return SendPacket(commandHeaderData);
	}

	/// <summary>
	/// Asks the ECU to store its configuration. ConfigDataSaveToEEPROMComplete becomes true when
	/// the matching reply is processed.
	/// </summary>
	public bool SaveConfigDataToEEPROM()
	{
		if(serialPortError || ECUProcessingCommand)
		{
			return false;
		}

		Debug.Log("Save EEPROM request serial handler.");		

		commandHeader = new USARTCommandHeader_001();	
		commandHeader.commandByte = (byte)USARTCommand.USARTCommand_SaveConfigToEEPROM;
		commandHeader.packetHeader.crcHeader.startZeroByte = 0x00;
		commandHeader.packetHeader.packetSize = (ushort) Marshal.SizeOf(commandHeader);

		byte[] commandHeaderData = VelroTroInteropServices.StructToBytes(commandHeader);
		configDataSaveToEEPROMComplete = false;
		return SendPacket(commandHeaderData);
	}

	/// <summary>
	/// Returns true when the data is unchanged or a chunk was sent. It returns false when busy,
	/// when the struct is not EEPROM_SIZE bytes, or when the send fails.
	/// </summary>
	public bool UpdateConfigData(ConfigurationDataLayout_001 _configData)
	{
		if(serialPortError || ECUProcessingCommand)
		{
			return false;
		}

		configData = _configData;

		byte[] configDataBytes = VelroTroInteropServices.StructToBytes(configData);

		if(configDataBytes.Length != ConfigDataConstants_001.EEPROM_SIZE)
		{
			return false;
		}

		int startByte = 0;
		int endByte = 0;

		bool startByteFound = false;
		bool dataChanged = false;

		USARTWriteToRamHeader_001 writeToRamHeader = new USARTWriteToRamHeader_001();

		Debug.Log(eeprom.Length);

		// These sums are only logged.
		int eepromSum = 0;
		
		foreach(byte b in eeprom)
		{
			eepromSum += b;
		}

		Debug.Log("EEPROM SUM END: "+eepromSum);

		eepromSum = 0;
		
		foreach(byte b in configDataBytes)
		{
			eepromSum += b;
		}

		Debug.Log("NEW EEPROM SUM END: "+eepromSum);

		// Finds the first and last bytes that differ and sends the whole span between them. For
		// example, if only bytes 10 and 25 differ, startByte is 10, endByte is 25 and count is 16.
		for(int i = 0; i < eeprom.Length; i++)
		{
			if(eeprom[i] != configDataBytes[i])
			{
				if(!startByteFound)
				{
					startByte = i;
					startByteFound = true;
				}

				endByte = i;
				dataChanged = true;
			}
		}


		if(!dataChanged)
		{
            Debug.Log("No EEPROM Data Changed");
            updatingConfigData = false;
            handlerSyncedWithECU = true;
            GridFlags.syncedWithECU = true;

			return true;
		}

		Debug.Log("EEPROM Changed. Updating.");
		GridFlags.syncedWithECU = false;

		int count = endByte - startByte + 1;
		// Caps the span so that header plus data fits the ECU receive buffer. The rest goes out on
		// later calls after each acknowledgement patches eeprom.
		if(count > VelroTroSerialConstants_001.ECURxBufferSize-Marshal.SizeOf(writeToRamHeader))
		{
			count = VelroTroSerialConstants_001.ECURxBufferSize-Marshal.SizeOf(writeToRamHeader);
		}


		byte[] sentData = new byte[count+Marshal.SizeOf(writeToRamHeader)];

		writeToRamHeader.commandHeader.packetHeader.crcHeader.startZeroByte = 0x00;
		writeToRamHeader.commandHeader.packetHeader.packetSize = (ushort) sentData.Length;
		writeToRamHeader.commandHeader.commandByte = (byte)USARTCommand.USARTCommand_UpdateConfigData;
		writeToRamHeader.startByte = (ushort) startByte;
		writeToRamHeader.count = (ushort) count;

		byte[] headerData = VelroTroInteropServices.StructToBytes(writeToRamHeader);

		Array.Copy(headerData, 0, sentData, 0, headerData.Length);

		Array.Copy(configDataBytes, startByte, sentData, headerData.Length, count);

		if(SendPacket(sentData))
		{
			// Stays true until the acknowledgement is processed in ProcessNewSerialData.
			updatingConfigData = true;
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Requests one live data packet; ProcessNewSerialData stores the reply and sets
	/// LiveDataPacketReceived.
	/// </summary>
	public bool GetLiveData()
	{
		if(serialPortError || ECUProcessingCommand)
		{
			return false;
		}

		commandHeader = new USARTCommandHeader_001();	
		commandHeader.commandByte = (byte)USARTCommand.USARTCommand_SendLiveDataPacket;
		commandHeader.packetHeader.crcHeader.startZeroByte = 0x00;
		commandHeader.packetHeader.packetSize = (ushort) Marshal.SizeOf(commandHeader);

		byte[] commandHeaderData = VelroTroInteropServices.StructToBytes(commandHeader);

		return SendPacket(commandHeaderData);
	}

	public bool GetECUData()
	{
		if(serialPortError || ECUProcessingCommand)
		{
			return false;
		}

		commandHeader = new USARTCommandHeader_001();	
		commandHeader.commandByte = (byte)USARTCommand.USARTCommand_SendECUData;
		commandHeader.packetHeader.crcHeader.startZeroByte = 0x00;
		commandHeader.packetHeader.packetSize = (ushort) Marshal.SizeOf(commandHeader);

		byte[] commandHeaderData = VelroTroInteropServices.StructToBytes(commandHeader);

		// Cleared before sending, so the constructor's wait loop reacts only to the new reply.
		ecuDataPacketReceived = false;
		Debug.Log("Fetching ECU Data");

		return SendPacket(commandHeaderData);
	}
}
