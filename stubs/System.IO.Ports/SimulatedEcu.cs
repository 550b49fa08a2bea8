// Stand-in for the VelroTro engine ECU behind the serial port (no device here): answers the UART packets
// of the tuning program from a 2048-byte RAM copy of its EEPROM image file and a small engine model.
using System.Collections.Generic;
using System.Diagnostics;

namespace System.IO.Ports
{
    internal class SimulatedEcu
    {
        // Packet header (USARTCommandHeader_001), little endian, packed.
        private const int Crc16Offset = 1;
        private const int PacketSizeOffset = 3;
        private const int CommandOffset = 5;
        private const int HeaderSize = 6;
        private const int LrcStart = 3;

        // USARTWriteToRamHeader_001 (also the layout of the CRC failure answer).
        private const int StartByteOffset = 6;
        private const int CountOffset = 8;
        private const int WriteToRamHeaderSize = 10;

        // USARTECUDataPacket_001.
        private const int EcuCodeVersionOffset = 6;
        private const int EcuCodeTreeOffset = 8;
        private const int EcuConfigLayoutOffset = 10;
        private const int EcuDataPacketSize = 12;

        // ConfigurationDataLayout_001.
        private const int ConfigSize = 2048;
        private const int CodeVersionOffset = 6;
        private const int CodeTreeOffset = 8;
        private const int ConfigLayoutVersionOffset = 10;
        private const int FuelMapSpeedSitesOffset = 21;
        private const int FuelMapLoadSitesOffset = 51;
        private const int FuelMapOffset = 81;
        private const int IgnitionMapSpeedSitesOffset = 531;
        private const int IgnitionMapLoadSitesOffset = 561;
        private const int IgnitionMapOffset = 591;
        private const int TargetAfrSpeedSitesOffset = 1356;
        private const int TargetAfrLoadSitesOffset = 1368;
        private const int TargetAfrValuesOffset = 1380;
        private const int MapSites = 15;
        private const int TargetAfrSites = 6;

        // USARTLiveDataPacket_001.
        private const int LiveAnalogueValuesOffset = 6;
        private const int LiveSensorValuesOffset = 14;
        private const int LiveInjectorDeadTimeOffset = 30;
        private const int LiveFuelMapBaseValueOffset = 31;
        private const int LiveCylinderRequiredFuelOffset = 33;
        private const int LiveFuelCoolantCompensationOffset = 35;
        private const int LiveFuelAirCompensationOffset = 36;
        private const int LiveStartupEnrichmentOffset = 37;
        private const int LiveTransientEnrichmentOffset = 39;
        private const int LiveIgnitionMapAdvanceOffset = 41;
        private const int LiveIgnitionAirTempAdvanceOffset = 42;
        private const int LiveIgnitionCoolantTempAdvanceOffset = 43;
        private const int LiveIgnitionCompensatedAdvanceOffset = 44;
        private const int LiveDwellTimeOffset = 45;
        private const int LiveBoostDutyOffset = 46;
        private const int LivePwmValveDutyOffset = 47;
        private const int LiveEngineSpeedOffset = 50;
        private const int LiveEngineAccelerationOffset = 52;
        private const int LiveEngineRotationsOffset = 54;
        private const int LiveMapRateOfChangeOffset = 56;
        private const int LiveClosedLoopFuelCorrectionOffset = 60;
        private const int LiveEepromSentOffset = 65;
        private const int LiveDataPacketSize = 66;

        // USARTCommand.
        private const byte CommandSaveConfigToEeprom = 0;
        private const byte CommandSendLiveData = 1;
        private const byte CommandSendConfigData = 2;
        private const byte CommandUpdateConfigData = 3;
        private const byte CommandSendEcuData = 4;
        private const byte CommandCrcFailure = 255;

        // Engine model: the speed and manifold pressure swing slowly between their limits.
        private const double IdleSpeed = 900;
        private const double TopSpeed = 6500;
        private const double SpeedPeriod = 40;
        private const double MinPressure = 300;
        private const double MaxPressure = 2000;
        private const double PressurePeriod = 23;

        // Air/coolant NTC thermistors read through a 1 kOhm pull-up with 6190 Ohm in parallel, 8-bit ADC.
        private const double ThermistorR25 = 2500;
        private const double ThermistorBeta = 3500;
        private const double PullUp = 1000;
        private const double ParallelResistor = 6190;

        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static readonly Dictionary<string, SimulatedEcu> Devices = new Dictionary<string, SimulatedEcu>();

        private readonly byte[] ram = new byte[ConfigSize];
        private readonly List<byte> partialPacket = new List<byte>();
        private readonly double createdAt = Now;
        private bool configurationSent;

        private SimulatedEcu(string imagePath)
        {
            ImagePath = imagePath;
            byte[] image = File.ReadAllBytes(imagePath);
            Array.Copy(image, ram, Math.Min(image.Length, ConfigSize));
        }

        internal static double Now => Clock.Elapsed.TotalSeconds;

        internal string ImagePath { get; }

        internal static SimulatedEcu Get(string imagePath)
        {
            string key = Path.GetFullPath(imagePath);
            lock (Devices)
            {
                if (!Devices.TryGetValue(key, out SimulatedEcu device))
                {
                    device = new SimulatedEcu(key);
                    Devices[key] = device;
                }
                return device;
            }
        }

        internal void DiscardPartialPacket()
        {
            partialPacket.Clear();
        }

        // Collects written bytes into packets and returns the answers to all packets completed.
        internal byte[] Receive(byte[] buffer, int offset, int count)
        {
            List<byte> answers = new List<byte>();
            for (int i = 0; i < count; i++)
            {
                partialPacket.Add(buffer[offset + i]);
                int packetSize = partialPacket.Count > PacketSizeOffset + 1 ? partialPacket[PacketSizeOffset] | partialPacket[PacketSizeOffset + 1] << 8 : 0;
                if (partialPacket.Count >= Math.Max(packetSize, HeaderSize))
                {
                    byte[] packet = partialPacket.ToArray();
                    partialPacket.Clear();
                    Handle(packet, answers);
                }
            }
            return answers.ToArray();
        }

        private void Handle(byte[] packet, List<byte> answers)
        {
            ushort lrc = Lrc(packet);
            if (Get16(packet, Crc16Offset) != lrc)
            {
                byte[] failure = NewPacket(WriteToRamHeaderSize, CommandCrcFailure);
                Put16(failure, StartByteOffset, lrc);
                Put16(failure, CountOffset, packet.Length);
                answers.AddRange(Seal(failure));
                return;
            }

            switch (packet[CommandOffset])
            {
                case CommandSendEcuData:
                    byte[] ecuData = NewPacket(EcuDataPacketSize, CommandSendEcuData);
                    Put16(ecuData, EcuCodeVersionOffset, Get16(ram, CodeVersionOffset));
                    Put16(ecuData, EcuCodeTreeOffset, Get16(ram, CodeTreeOffset));
                    Put16(ecuData, EcuConfigLayoutOffset, Get16(ram, ConfigLayoutVersionOffset));
                    answers.AddRange(Seal(ecuData));
                    break;
                case CommandSendConfigData:
                    byte[] config = (byte[])ram.Clone();
                    config[0] = 0;
                    config[CommandOffset] = CommandSendConfigData;
                    answers.AddRange(Seal(config));
                    configurationSent = true;
                    break;
                case CommandUpdateConfigData:
                    int startByte = Get16(packet, StartByteOffset);
                    int count = Math.Min(Get16(packet, CountOffset), Math.Min(packet.Length - WriteToRamHeaderSize, ConfigSize - startByte));
                    if (count > 0)
                    {
                        Array.Copy(packet, WriteToRamHeaderSize, ram, startByte, count);
                    }
                    answers.AddRange(Seal(NewPacket(HeaderSize, CommandUpdateConfigData)));
                    break;
                case CommandSaveConfigToEeprom:
                    File.WriteAllBytes(ImagePath, ram);
                    answers.AddRange(Seal(NewPacket(HeaderSize, CommandSaveConfigToEeprom)));
                    break;
                case CommandSendLiveData:
                    answers.AddRange(Seal(LiveData()));
                    break;
            }
        }

        private byte[] LiveData()
        {
            double t = Now - createdAt;
            double speedPhase = 2 * Math.PI / SpeedPeriod;
            double pressurePhase = 2 * Math.PI / PressurePeriod;
            double speedMid = (IdleSpeed + TopSpeed) / 2;
            double speedSwing = (TopSpeed - IdleSpeed) / 2;
            double pressureSwing = (MaxPressure - MinPressure) / 2;

            double rpm = speedMid - speedSwing * Math.Cos(speedPhase * t);
            double rpmPerSecond = speedSwing * speedPhase * Math.Sin(speedPhase * t);
            double rotations = (speedMid * t - speedSwing * Math.Sin(speedPhase * t) / speedPhase) / 60;
            double map = MinPressure + pressureSwing - pressureSwing * Math.Cos(pressurePhase * t);
            double mapPerSecond = pressureSwing * pressurePhase * Math.Sin(pressurePhase * t);
            double throttle = 100 * (map - MinPressure) / (MaxPressure - MinPressure);
            double coolant = 20 + 70 * (1 - Math.Exp(-t / 120));
            double air = 25 + 3 * Math.Sin(t / 30);
            double battery = 13.8 + 0.2 * Math.Sin(t / 7);
            double afr = Interpolate(TargetAfrSpeedSitesOffset, TargetAfrLoadSitesOffset, TargetAfrSites, TargetAfrValuesOffset, false, rpm, map) / 10 + 0.3 * Math.Sin(1.3 * t);
            double exhaust = 250 + 0.09 * rpm + 0.05 * map;

            double fuelBase = Interpolate(FuelMapSpeedSitesOffset, FuelMapLoadSitesOffset, MapSites, FuelMapOffset, true, rpm, map);
            double advance = Interpolate(IgnitionMapSpeedSitesOffset, IgnitionMapLoadSitesOffset, MapSites, IgnitionMapOffset, false, rpm, map);
            int closedLoop = Raw(100 + 3 * Math.Sin(0.7 * t), 255);
            int coolantCompensation = Raw(100 + Math.Max(0, 80 - coolant) / 2, 255);
            int airCompensation = Raw(100 + (25 - air) * 0.4, 255);
            int startupEnrichment = Raw(100 + 60 * Math.Exp(-t / 30), ushort.MaxValue);
            int transient = Raw(Math.Max(0, mapPerSecond) / 2, ushort.MaxValue);
            double requiredFuel = fuelBase * coolantCompensation / 100 * airCompensation / 100 * startupEnrichment / 100 * closedLoop / 100 + transient;
            int airAdvance = Raw(128 - (air - 25) / 2, 255);
            int coolantAdvance = Raw(128 + (60 - coolant) / 10, 255);

            byte[] p = new byte[LiveDataPacketSize];
            p[CommandOffset] = CommandSendLiveData;
            p[LiveAnalogueValuesOffset + 0] = (byte)Raw(battery * 255 / 20, 255);
            p[LiveAnalogueValuesOffset + 1] = ThermistorAdc(air);
            p[LiveAnalogueValuesOffset + 2] = (byte)Raw(20 + 2.05 * throttle, 255);
            p[LiveAnalogueValuesOffset + 3] = (byte)Raw(10 + (map - 100) * 240 / 2900, 255);
            p[LiveAnalogueValuesOffset + 4] = ThermistorAdc(coolant);
            p[LiveAnalogueValuesOffset + 5] = (byte)Raw(10 + (afr - 10) * 23.5, 255);
            p[LiveAnalogueValuesOffset + 6] = 100;
            p[LiveAnalogueValuesOffset + 7] = (byte)Raw(exhaust / 4, 255);
            Put16(p, LiveSensorValuesOffset + 0, Raw(battery * 10, ushort.MaxValue));
            Put16(p, LiveSensorValuesOffset + 2, Raw(air + 40, ushort.MaxValue));
            Put16(p, LiveSensorValuesOffset + 4, Raw(throttle * 10, ushort.MaxValue));
            Put16(p, LiveSensorValuesOffset + 6, Raw(map, ushort.MaxValue));
            Put16(p, LiveSensorValuesOffset + 8, Raw(coolant + 40, ushort.MaxValue));
            Put16(p, LiveSensorValuesOffset + 10, Raw(afr * 100, ushort.MaxValue));
            Put16(p, LiveSensorValuesOffset + 12, 100);
            Put16(p, LiveSensorValuesOffset + 14, Raw(exhaust, ushort.MaxValue));
            p[LiveInjectorDeadTimeOffset] = (byte)Raw((0.9 + (14 - battery) * 0.15) / 0.016, 255);
            Put16(p, LiveFuelMapBaseValueOffset, Raw(fuelBase, ushort.MaxValue));
            Put16(p, LiveCylinderRequiredFuelOffset, Raw(requiredFuel, ushort.MaxValue));
            p[LiveFuelCoolantCompensationOffset] = (byte)coolantCompensation;
            p[LiveFuelAirCompensationOffset] = (byte)airCompensation;
            Put16(p, LiveStartupEnrichmentOffset, startupEnrichment);
            Put16(p, LiveTransientEnrichmentOffset, transient);
            p[LiveIgnitionMapAdvanceOffset] = (byte)Raw(advance, 255);
            p[LiveIgnitionAirTempAdvanceOffset] = (byte)airAdvance;
            p[LiveIgnitionCoolantTempAdvanceOffset] = (byte)coolantAdvance;
            p[LiveIgnitionCompensatedAdvanceOffset] = (byte)Raw(advance + airAdvance - 128 + coolantAdvance - 128, 255);
            p[LiveDwellTimeOffset] = (byte)Raw((3.0 + (14 - battery) * 0.3) / 0.04, 255);
            p[LiveBoostDutyOffset] = (byte)Raw((map - 1000) / 10, 100);
            p[LivePwmValveDutyOffset] = (byte)Raw(Math.Max(60, 140 - rpm / 50), 180);
            Put16(p, LiveEngineSpeedOffset, Raw(rpm, ushort.MaxValue));
            Put16(p, LiveEngineAccelerationOffset, (int)Math.Round(rpmPerSecond));
            Put16(p, LiveEngineRotationsOffset, (int)rotations);
            Put16(p, LiveMapRateOfChangeOffset, (int)Math.Round(mapPerSecond));
            p[LiveClosedLoopFuelCorrectionOffset] = (byte)closedLoop;
            p[LiveEepromSentOffset] = (byte)(configurationSent ? 1 : 0);
            return p;
        }

        // Bilinear interpolation in a map stored as load rows of speed columns, clamped to the outer sites.
        private double Interpolate(int speedSitesOffset, int loadSitesOffset, int sites, int valuesOffset, bool ushortValues, double rpm, double load)
        {
            Locate(speedSitesOffset, sites, rpm, out int i, out double fx);
            Locate(loadSitesOffset, sites, load, out int j, out double fz);
            double low = MapValue(valuesOffset, ushortValues, j * sites + i) * (1 - fx) + MapValue(valuesOffset, ushortValues, j * sites + i + 1) * fx;
            double high = MapValue(valuesOffset, ushortValues, (j + 1) * sites + i) * (1 - fx) + MapValue(valuesOffset, ushortValues, (j + 1) * sites + i + 1) * fx;
            return low * (1 - fz) + high * fz;
        }

        private void Locate(int sitesOffset, int sites, double x, out int index, out double fraction)
        {
            index = 0;
            while (index < sites - 2 && x > Get16(ram, sitesOffset + 2 * (index + 1)))
            {
                index++;
            }
            double low = Get16(ram, sitesOffset + 2 * index);
            double high = Get16(ram, sitesOffset + 2 * (index + 1));
            fraction = high > low ? Math.Clamp((x - low) / (high - low), 0, 1) : 0;
        }

        private double MapValue(int valuesOffset, bool ushortValues, int index)
        {
            return ushortValues ? Get16(ram, valuesOffset + 2 * index) : ram[valuesOffset + index];
        }

        private static byte ThermistorAdc(double celsius)
        {
            double resistance = ThermistorR25 * Math.Exp(ThermistorBeta * (1 / (celsius + 273.15) - 1 / 298.15));
            double measured = resistance * ParallelResistor / (resistance + ParallelResistor);
            return (byte)Raw(255 * measured / (PullUp + measured), 255);
        }

        private static int Raw(double value, int max)
        {
            return (int)Math.Round(Math.Clamp(value, 0, max));
        }

        private static byte[] NewPacket(int size, byte command)
        {
            byte[] packet = new byte[size];
            packet[CommandOffset] = command;
            return packet;
        }

        // Fills in packetSize and crc16 (the LRC of everything after the first 3 bytes).
        private static byte[] Seal(byte[] packet)
        {
            Put16(packet, PacketSizeOffset, packet.Length);
            Put16(packet, Crc16Offset, Lrc(packet));
            return packet;
        }

        // Two's complement of the 16-bit little-endian word sum of bytes 3.., odd length padded with a 0 byte.
        private static ushort Lrc(byte[] packet)
        {
            ushort sum = 0;
            for (int i = LrcStart; i < packet.Length; i += 2)
            {
                sum += (ushort)(packet[i] | (i + 1 < packet.Length ? packet[i + 1] << 8 : 0));
            }
            return (ushort)-sum;
        }

        private static int Get16(byte[] data, int offset)
        {
            return data[offset] | data[offset + 1] << 8;
        }

        private static void Put16(byte[] data, int offset, int value)
        {
            data[offset] = (byte)value;
            data[offset + 1] = (byte)(value >> 8);
        }
    }
}
