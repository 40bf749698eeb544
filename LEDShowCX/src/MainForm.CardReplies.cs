/*
 * Decodes the reply frames that the display's controller card sends back and turns each into
 * state: a static flag saying which command was acknowledged, and, for address replies, the card's
 * IP, mask, gateway and MAC copied into ConstPara. Both resolver methods read the shared static
 * receiveBytes buffer rather than a parameter, so a whole reply must already be in it when they
 * are called, with byte 3 as the status code in most replies. The resolvers only ever set flags to
 * true; nothing here sets them back. The last handler passes a panel's rename to the tree and then
 * calls ShowViewForm.
 */
using System;
using System.Net.Sockets;
using System.Windows.Forms;

namespace LEDShowCX
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Shared reply buffer, fixed at 128 bytes; the parsers index into it directly, up to index
        /// 51 for the 0x46 reply.
        /// </summary>
        public static byte[] receiveBytes = new byte[128];

        /// <summary>
        /// Acknowledgement flags set by BsocketResolve for the codes it decodes after subtracting
        /// 0x80; each becomes true only when the reply's status allows it.
        /// </summary>
        public static bool psendQuery = false;
        public static bool psendSetIP = false;
        public static bool psendSetup1 = false;
        public static bool psendSetup2 = false;
        public static bool psendSetupover2 = false;
        public static bool psendSetupErr2 = false;
        public static bool psendbright = false;
        public static bool psendtiming = false;
        public static bool psendturnon = false;
        /// <summary>
        /// Package counter held as four bytes, least significant first; the 0x44 reply either
        /// advances it or overwrites it with the number the card names.
        /// </summary>
        public static byte[] ppackageNum = new byte[4];

        /// <summary>
        /// Flags for the 0xa0 to 0xa4 replies handled by BsocketResolveUp, which compares the code
        /// as received, without subtracting 0x80.
        /// </summary>
        public static bool sendQuery;
        public static bool sendSetIP;
        public static bool sendSetup1;
        public static bool sendSetup2;
        public static bool sendSetup3;
        /// <summary>
        /// Package number taken from bytes 4 to 7 of an accepted 0xa3 reply, kept in the byte order
        /// of the frame.
        /// </summary>
        public static byte[] packageNum = new byte[4];
        /// <summary>
        /// IP parameters for the set-IP frame: [0] = 0, [1..4] IP, [5..8] mask, [9..12] gateway.
        /// </summary>
        public static byte[] pipConfig = new byte[13];


        /// <summary>
        /// Maps a reply code to its flag. The switch subtracts 0x80 first, so a code of 0xB7 lands
        /// on case 0x37. A reply whose status byte is not the accepted value leaves every flag
        /// untouched, so a caller waiting on a flag sees no change rather than an error; only 0x44
        /// has its own error flag.
        /// </summary>
        private void BsocketResolve(byte para)
        {
            int tindex = 0;
            switch (para - 0x80)
            {
                case 0x37:
                    if (receiveBytes[3] == 0x00)
                    {
                        psendtiming = true;
                    }
                    break;

                case 0x38:
                    if (receiveBytes[3] == 0x00)
                    {
                        psendbright = true;
                    }
                    break;

                // Codes 0x39, 0x3a and 0x3F all set the same flag, so psendturnon alone cannot
                // tell which of the three commands was acknowledged.
                case 0x39:
                    if (receiveBytes[3] == 0x00)
                    {
                        psendturnon = true;
                    }
                    break;

                case 0x3a:
                    if (receiveBytes[3] == 0x00)
                    {
                        psendturnon = true;
                    }
                    break;

                case 0x3F:
                    if (receiveBytes[3] == 0x00)
                    {
                        psendturnon = true;
                    }
                    break;

                case 0x43:
                    if (receiveBytes[3] == 0x00)
                    {
                        psendSetup1 = true;
                    }
                    break;

                case 0x44:
                    // Status 0 or 3 means the package was taken. The four counter bytes are joined
                    // into an int, least significant first, incremented and split back. Example:
                    // bytes FF 00 00 00 give 255, then 256, stored as 00 01 00 00. At FF FF FF FF
                    // the int is -1, so adding one gives 0 and the counter wraps to all zero
                    // bytes.
                    if (receiveBytes[3] == 0x00 || receiveBytes[3] == 0x03)
                    {
                        int temp = 0;
                        temp = ppackageNum[0];
                        temp += ppackageNum[1] << 8;
                        temp += ppackageNum[2] << 16;
                        temp += ppackageNum[3] << 24;
                        temp++;
                        ppackageNum[0] = (byte)(temp);
                        ppackageNum[1] = (byte)(temp >> 8);
                        ppackageNum[2] = (byte)(temp >> 16);
                        ppackageNum[3] = (byte)(temp >> 24);
                        // Both the finished flag and the send flag are set here, while the resend
                        // branch below sets only the send flag, so psendSetupover2 is what tells a
                        // normal advance from a repeat.
                        psendSetupover2 = true;
                        psendSetup2 = true;
                    }
                    else if (receiveBytes[3] == 0x01)
                    {
                        //重发
                        Array.Copy(receiveBytes, 4, ppackageNum, 0, 4);
                        // ppackageNum has just been replaced by bytes 4 to 7 of the reply, so it
                        // now holds the number the card asked for, not an advanced one.
                        psendSetup2 = true;
                    }
                    else
                    {
                        // Any other status, for example 2, sets only the error flag and leaves the
                        // counter as it was.
                        psendSetupErr2 = true;
                    }
                    break;


                case 0x46:
                    // Bytes 0 and 1 give the reply length, low byte first. At least 52 is required
                    // because the fields read below end at index 51. Example: bytes 34 00 give 52
                    // and pass; a shorter reply changes nothing and sets no flag.
                    if ((receiveBytes[0] + receiveBytes[1] * 256) >= 52)
                    {
                        // Index 33 plus the increment starts the fields at byte 34: four bytes of
                        // IP, four of mask, four of gateway and six of MAC, 18 bytes in all,
                        // ending at index 51.
                        tindex = 33;
                        tindex++;

                        LEDShowCX.UserClass.ConstPara.CurIP[0] = receiveBytes[tindex++];
                        LEDShowCX.UserClass.ConstPara.CurIP[1] = receiveBytes[tindex++];
                        LEDShowCX.UserClass.ConstPara.CurIP[2] = receiveBytes[tindex++];
                        LEDShowCX.UserClass.ConstPara.CurIP[3] = receiveBytes[tindex++];
                        LEDShowCX.UserClass.ConstPara.CurMask[0] = receiveBytes[tindex++];
                        LEDShowCX.UserClass.ConstPara.CurMask[1] = receiveBytes[tindex++];
                        LEDShowCX.UserClass.ConstPara.CurMask[2] = receiveBytes[tindex++];
                        LEDShowCX.UserClass.ConstPara.CurMask[3] = receiveBytes[tindex++];
                        LEDShowCX.UserClass.ConstPara.CurGateway[0] = receiveBytes[tindex++];
                        LEDShowCX.UserClass.ConstPara.CurGateway[1] = receiveBytes[tindex++];
                        LEDShowCX.UserClass.ConstPara.CurGateway[2] = receiveBytes[tindex++];
                        LEDShowCX.UserClass.ConstPara.CurGateway[3] = receiveBytes[tindex++];

                        LEDShowCX.UserClass.ConstPara.CurMAC[0] = receiveBytes[tindex++];
                        LEDShowCX.UserClass.ConstPara.CurMAC[1] = receiveBytes[tindex++];
                        LEDShowCX.UserClass.ConstPara.CurMAC[2] = receiveBytes[tindex++];
                        LEDShowCX.UserClass.ConstPara.CurMAC[3] = receiveBytes[tindex++];
                        LEDShowCX.UserClass.ConstPara.CurMAC[4] = receiveBytes[tindex++];
                        LEDShowCX.UserClass.ConstPara.CurMAC[5] = receiveBytes[tindex++];

                        psendQuery = true;
                    }
                    break;

                case 0x53:
                    if (receiveBytes[3] == 0x00)
                    {
                        psendSetIP = true;
                    }
                    break;

                case 0xa0:

                    tindex = 4;
                    if (receiveBytes[3] == 0x00)
                    {
                        LEDShowCX.UserClass.ConstPara.CurIPStatic = true;
                    }
                    else
                    {
                        LEDShowCX.UserClass.ConstPara.CurIPStatic = false;
                    }
                    LEDShowCX.UserClass.ConstPara.CurIP[0] = receiveBytes[tindex++];
                    LEDShowCX.UserClass.ConstPara.CurIP[1] = receiveBytes[tindex++];
                    LEDShowCX.UserClass.ConstPara.CurIP[2] = receiveBytes[tindex++];
                    LEDShowCX.UserClass.ConstPara.CurIP[3] = receiveBytes[tindex++];
                    LEDShowCX.UserClass.ConstPara.CurMask[0] = receiveBytes[tindex++];
                    LEDShowCX.UserClass.ConstPara.CurMask[1] = receiveBytes[tindex++];
                    LEDShowCX.UserClass.ConstPara.CurMask[2] = receiveBytes[tindex++];
                    LEDShowCX.UserClass.ConstPara.CurMask[3] = receiveBytes[tindex++];
                    LEDShowCX.UserClass.ConstPara.CurGateway[0] = receiveBytes[tindex++];
                    LEDShowCX.UserClass.ConstPara.CurGateway[1] = receiveBytes[tindex++];
                    LEDShowCX.UserClass.ConstPara.CurGateway[2] = receiveBytes[tindex++];
                    LEDShowCX.UserClass.ConstPara.CurGateway[3] = receiveBytes[tindex++];

                    LEDShowCX.UserClass.ConstPara.CurMAC[0] = receiveBytes[tindex++];
                    LEDShowCX.UserClass.ConstPara.CurMAC[1] = receiveBytes[tindex++];
                    LEDShowCX.UserClass.ConstPara.CurMAC[2] = receiveBytes[tindex++];
                    LEDShowCX.UserClass.ConstPara.CurMAC[3] = receiveBytes[tindex++];
                    LEDShowCX.UserClass.ConstPara.CurMAC[4] = receiveBytes[tindex++];
                    LEDShowCX.UserClass.ConstPara.CurMAC[5] = receiveBytes[tindex++];
                    sendQuery = true;
                    break;

                case 0xa1:

                    if (receiveBytes[3] == 0x00)
                    {
                        sendSetIP = true;
                    }

                    break;

                case 0xa2:

                    if (receiveBytes[3] == 0x00)
                    {
                        sendSetup1 = true;
                    }

                    break;

                case 0xa3:

                    if (receiveBytes[3] == 0x00)
                    {
                        Array.Copy(receiveBytes, 4, packageNum, 0, 4);
                        sendSetup2 = true;
                    }

                    break;

                case 0xa4:

                    if (receiveBytes[3] == 0x00)
                    {
                        sendSetup3 = true;
                    }

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Handles the 0xa0 to 0xa4 replies by comparing the code unchanged; any other code does
        /// nothing. Each branch matches the corresponding case of BsocketResolve and sets the flags
        /// without the p prefix.
        /// </summary>
        private void BsocketResolveUp(byte para)
        {
            int tindex = 0;
            byte temppara = para;

            if (temppara == 0xa0)
            {
                // In the 0xa0 reply, status 0 marks a static address and any other value a
                // non-static one. Unlike the 0x46 reply there is no length check; the 18 address
                // bytes run from index 4 to 21, inside the 128-byte buffer.
                tindex = 4;
                if (receiveBytes[3] == 0x00)
                {
                    LEDShowCX.UserClass.ConstPara.CurIPStatic = true;
                }
                else
                {
                    LEDShowCX.UserClass.ConstPara.CurIPStatic = false;
                }
                LEDShowCX.UserClass.ConstPara.CurIP[0] = receiveBytes[tindex++];
                LEDShowCX.UserClass.ConstPara.CurIP[1] = receiveBytes[tindex++];
                LEDShowCX.UserClass.ConstPara.CurIP[2] = receiveBytes[tindex++];
                LEDShowCX.UserClass.ConstPara.CurIP[3] = receiveBytes[tindex++];
                LEDShowCX.UserClass.ConstPara.CurMask[0] = receiveBytes[tindex++];
                LEDShowCX.UserClass.ConstPara.CurMask[1] = receiveBytes[tindex++];
                LEDShowCX.UserClass.ConstPara.CurMask[2] = receiveBytes[tindex++];
                LEDShowCX.UserClass.ConstPara.CurMask[3] = receiveBytes[tindex++];
                LEDShowCX.UserClass.ConstPara.CurGateway[0] = receiveBytes[tindex++];
                LEDShowCX.UserClass.ConstPara.CurGateway[1] = receiveBytes[tindex++];
                LEDShowCX.UserClass.ConstPara.CurGateway[2] = receiveBytes[tindex++];
                LEDShowCX.UserClass.ConstPara.CurGateway[3] = receiveBytes[tindex++];

                LEDShowCX.UserClass.ConstPara.CurMAC[0] = receiveBytes[tindex++];
                LEDShowCX.UserClass.ConstPara.CurMAC[1] = receiveBytes[tindex++];
                LEDShowCX.UserClass.ConstPara.CurMAC[2] = receiveBytes[tindex++];
                LEDShowCX.UserClass.ConstPara.CurMAC[3] = receiveBytes[tindex++];
                LEDShowCX.UserClass.ConstPara.CurMAC[4] = receiveBytes[tindex++];
                LEDShowCX.UserClass.ConstPara.CurMAC[5] = receiveBytes[tindex++];
                // Set whatever the status byte was, since the address fields are copied in both
                // cases.
                sendQuery = true;
            }
            else if (temppara == 0xa1)
            {
                if (receiveBytes[3] == 0x00)
                {
                    sendSetIP = true;
                }
            }
            else if (temppara == 0xa2)
            {
                if (receiveBytes[3] == 0x00)
                {
                    sendSetup1 = true;
                }
            }
            else if (temppara == 0xa3)
            {
                if (receiveBytes[3] == 0x00)
                {
                    // Only an accepted reply updates packageNum; with any other status it keeps
                    // its earlier value and sendSetup2 is left as it was.
                    Array.Copy(receiveBytes, 4, packageNum, 0, 4);
                    sendSetup2 = true;
                }
            }
            else if (temppara == 0xa4)
            {
                if (receiveBytes[3] == 0x00)
                {
                    sendSetup3 = true;
                }
            }
        }


        private void Controls_uRefreshEvent(string pname)
        {
            // A panel reports the name of the object it changed, which the selected node shows.
            if (treeView1.SelectedNode != null)
            {
                treeView1.SelectedNode.Text = pname;
            }
            // Called even when no node is selected, so the view is redrawn after every change a
            // panel reports.
            ShowViewForm();
        }

    }
}
