// Stand-in for FTDI's FTD2XX_NET wrapper and the USB-to-parallel adapter behind it: only the
// members ParallelCom calls. The adapters plugged in are the serial numbers listed,
// comma-separated, in the environment variable FTDI_DEVICES (none when unset).
using System;
using System.Collections.Generic;

namespace FTD2XX_NET
{
    public class FTDI
    {
        public enum FT_STATUS
        {
            FT_OK,
            FT_DEVICE_NOT_FOUND,
            FT_DEVICE_NOT_OPENED
        }

        public class FT_DATA_BITS
        {
            public const byte FT_BITS_8 = 8;
        }

        public class FT_STOP_BITS
        {
            public const byte FT_STOP_BITS_1 = 1;
        }

        public class FT_PARITY
        {
            public const byte FT_PARITY_NONE = 0;
        }

        public class FT_FLOW_CONTROL
        {
            public const ushort FT_FLOW_RTS_CTS = 1;
        }

        public class FT_BIT_MODES
        {
            public const byte FT_BIT_MODE_RESET = 0x00;
            public const byte FT_BIT_MODE_ASYNC_BITBANG = 0x01;
            public const byte FT_BIT_MODE_SYNC_BITBANG = 0x04;
        }

        public class FT_DEVICE_INFO_NODE
        {
            public uint Flags;
            public string Type = "stand-in";
            public uint ID;
            public uint LocId;
            public string SerialNumber;
            public string Description = "stand-in adapter";
        }

        public class FT_EXCEPTION : Exception
        {
        }

        byte mode;
        byte pins;
        Queue<byte> received = new Queue<byte>();

        public bool IsOpen { get; private set; }

        static string[] plugged()
        {
            return (Environment.GetEnvironmentVariable("FTDI_DEVICES") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
        }

        FT_STATUS ifOpen()
        {
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS GetNumberOfDevices(ref uint devcount)
        {
            devcount = (uint)plugged().Length;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist)
        {
            string[] serials = plugged();
            for (int i = 0; i < devicelist.Length && i < serials.Length; i++)
            {
                // Only LocId and SerialNumber are filled here, and Type and Description are fixed,
                // unlike the real wrapper, which reports each adapter's own details.
                devicelist[i] = new FT_DEVICE_INFO_NODE { LocId = (uint)i + 1, SerialNumber = serials[i] };
            }
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS OpenBySerialNumber(string serialnumber)
        {
            IsOpen = Array.IndexOf(plugged(), serialnumber) >= 0;
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_FOUND;
        }

        public FT_STATUS SetBaudRate(uint baudRate)
        {
            // The value is ignored in this stub; only whether the port is open decides the status,
            // while the real wrapper passes the setting to the driver. The three setters below do
            // the same.
            return ifOpen();
        }

        public FT_STATUS SetDataCharacteristics(byte dataBits, byte stopBits, byte parity)
        {
            return ifOpen();
        }

        public FT_STATUS SetFlowControl(ushort flowControl, byte xon, byte xoff)
        {
            return ifOpen();
        }

        public FT_STATUS SetTimeouts(uint readTimeout, uint writeTimeout)
        {
            return ifOpen();
        }

        public FT_STATUS SetBitMode(byte mask, byte bitMode)
        {
            if (IsOpen)
            {
                mode = bitMode;
            }
            return ifOpen();
        }

        // In a bit-bang mode each call samples the pins into the receive queue.
        public FT_STATUS GetRxBytesAvailable(ref uint rxQueue)
        {
            if (IsOpen && mode != FT_BIT_MODES.FT_BIT_MODE_RESET)
            {
                received.Enqueue(pins);
            }
            rxQueue = (uint)received.Count;
            return ifOpen();
        }

        public FT_STATUS Read(out string dataBuffer, uint numBytesToRead, ref uint numBytesRead)
        {
            dataBuffer = "";
            while (IsOpen && received.Count > 0 && dataBuffer.Length < numBytesToRead)
            {
                dataBuffer += (char)received.Dequeue();
            }
            numBytesRead = (uint)dataBuffer.Length;
            return ifOpen();
        }

        // In a bit-bang mode the last byte written stands on the pins.
        public FT_STATUS Write(byte[] dataBuffer, int numBytesToWrite, ref uint numBytesWritten)
        {
            if (IsOpen && mode != FT_BIT_MODES.FT_BIT_MODE_RESET && numBytesToWrite > 0)
            {
                pins = dataBuffer[numBytesToWrite - 1];
            }
            numBytesWritten = IsOpen ? (uint)numBytesToWrite : 0;
            return ifOpen();
        }

        public FT_STATUS Close()
        {
            FT_STATUS status = ifOpen();
            IsOpen = false;
            return status;
        }
    }
}
