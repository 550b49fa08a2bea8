/// <summary>
/// Eight analog input channels in enum order; VelroTroSerialConstants_001 holds the matching
/// channel count, serial buffer sizes and baud rate.
/// </summary>
internal enum ADC_Channels
{
    ADC_CHAN_BATV,
    ADC_CHAN_AIRTMP,
    ADC_CHAN_TPS,
    ADC_CHAN_AFM_MAP_MAF,
    ADC_CHAN_CLNTTMP,
    ADC_CHAN_LAMBDA,
    ADC_CHAN_PIN28,
    ADC_CHAN_EGT
}

public static class VelroTroSerialConstants_001
{
    public const bool LRCEnabled = false;
    public const int ADCChannels = 8;
    public const int serialBufferSize = 4096;    
    public const int ECURxBufferSize = 1024;
    public const int EEPROMSize = 2048; // 16K bits == 2k bytes
    public const int baudRate = 19200;
}
