/*
 * Produces fake live-data packets by letting the value in sensor slot 3 wander randomly between
 * about 350 and 970. It raises or lowers engineSpeed depending on whether that value is above or
 * below 700. Every SimulateEngine call updates and returns the same packet object.
 */
using UnityEngine;

public class VelroTroEngineSimulator_001
{
    bool simEngineAccel;
    bool simMAPIncreasing;

    USARTLiveDataPacket_001 packet = new USARTLiveDataPacket_001();

    public VelroTroEngineSimulator_001()
    {
        packet.analogue_values = new byte[VelroTroSerialConstants_001.ADCChannels];
        packet.sensor_values = new ushort[VelroTroSerialConstants_001.ADCChannels];
        // Starting slot 3 at 1000, above the 700 threshold, makes engine speed climb on the first
        // calls.
        packet.sensor_values[3] = 1000;
    }

    public USARTLiveDataPacket_001 SimulateEngine()
    {
        /* Flip MAP direction */
        if (Random.Range(0, 7000) > 6950)
            simMAPIncreasing = !simMAPIncreasing;

        /* Reset MAP to full and make it increase */
        if (Random.Range(0, 10000) > 9950)
        {
            packet.sensor_values[3] = 1000;
            simMAPIncreasing = true;
        }

        // The value only rises while below 950, so a step of up to 19 from 949 can leave it at
        // 968.
        if (simMAPIncreasing && packet.sensor_values[3] < 950)
            packet.sensor_values[3] += (ushort)Random.Range(0, 20);
        else if (!simMAPIncreasing && packet.sensor_values[3] > 350)
            packet.sensor_values[3] -= (ushort)Random.Range(0, 20);

        // A value of exactly 700 leaves engine speed unchanged.
        if (packet.sensor_values[3] > 700 && packet.engineSpeed < 6950)
            packet.engineSpeed += (ushort)Random.Range(0, 50);
        else if (packet.sensor_values[3] < 700 && packet.engineSpeed > 900)
            packet.engineSpeed -= (ushort)Random.Range(0, 50);

        //Reset the MAp so engine dosent reach redline
        if (packet.engineSpeed >= 6950)
            packet.sensor_values[3] = 350;

        packet.sensor_values[0] = (ushort)Random.Range(120, 150);//EGT
        packet.sensor_values[5] = (ushort)Random.Range(1200, 1500);//CHT

        return packet;
    }
}
