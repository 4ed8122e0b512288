/*
 * Builds a GencomDevice at address 1 over a TestChannel with Modbus serial encoding, runs the
 * construction on a dedicated WorkerThread, and quits that thread when the device is disposed.
 */
using DorsaTro.PELRETOThreading;

namespace DorsaTro.Comms.Devices
{
    public static class DummyGencomDevice
    {
        static private IGencomDevice Create(bool autoRespnd)
        {
            TestChannel serialPort = new TestChannel(StringDecoder.Decode("ᒥᒷᓘᓝᒉᓌᓘᓗᓗᓎᓌᓝᓎᓍᒧ"));
            // The parameterless CreateDummyGencomDevice overload passes false here.
            serialPort.AutoWriteResponses = autoRespnd;
            ModbusOverSerialEncDec enc = new ModbusOverSerialEncDec();
            return new GencomDevice(new CommsOverSerial(serialPort, enc), 1);
        }

        public static IGencomDevice CreateDummyGencomDevice()
        {
            return CreateDummyGencomDevice(false);
        }

        public static IGencomDevice CreateDummyGencomDevice(bool autoRespond)
        {
            WorkerThread theThread = new WorkerThread(StringDecoder.Decode("ᒭᓞᓖᓖᓢᒉᒰᓎᓗᓌᓘᓖᒭᓎᓟᓒᓌᓎ"), true);

            // Create is handed to the worker thread with autoRespond as its argument, and its
            // result is returned to this caller.
            IGencomDevice retVal = theThread.Return<IGencomDevice, bool>(Create, autoRespond);

            retVal.Disposed += delegate(object sender, System.EventArgs e)
            {
                theThread.Quit();
            };

            return retVal;
        }
    }
}
