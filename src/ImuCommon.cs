namespace ImuLib
{
    public static class ImuCommon
    {
        /// <summary>
        /// Length in bytes of one burst packet for the current settings, in the layout that
        /// Parser.ConvertBytesData reads: address, flag and GPIO bytes of the two 0806 products,
        /// sensor fields, attitude fields, sample counter, checksum and the closing 0x0D. For
        /// example, 16-bit data without attitude and with the checksum gives 20.
        /// </summary>
        public static int SensByteNum
        {
            get
            {
                bool gpio = ProductInfo.ID == ImuProductID.ID_H4480BB_0806 || ProductInfo.ID == ImuProductID.ID_V340PDD_0806;
                int num = 1 + (gpio ? 4 : 0) + 7 * (ProductInfo.IsFormat32bit ? 4 : 2);
                if (ProductInfo.IsEuler)
                {
                    int fields = (ProductInfo.IsQuaternionOutput ? 4 : 0) + (ProductInfo.IsAngleOutput ? 3 : 0);
                    num += fields * (ProductInfo.IsFormat32bitEuler ? 4 : 2);
                }
                num += 2;
                if (IniCtrl._sectLog.CheckSum == LogEnableDisableType.TypeEnable && !gpio)
                {
                    num += 2;
                }
                return num + 1;
            }
        }
    }
}
