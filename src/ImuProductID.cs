/*
 * Lists product identifiers; the products get implicit values 0, 1, 2 and onward in declaration
 * order, so inserting or reordering members renumbers them.
 */
namespace ImuLib

{
    public enum ImuProductID
    {
        ID_V340PDD_0805,
        ID_V340PDD_0806,
        ID_G320PDG,
        ID_G364PDC0,
        ID_G364PDCA,
        ID_G354PDH0,
        ID_G365PDF0,
        ID_G370PDF0,
        ID_G370PDS0,
        ID_G365PDC0,
        ID_G370PDC0,
        ID_G325PDF0,
        ID_G366PDG0,
        ID_G330PDG0,
        ID_G370PDG0,
        ID_G570PR,
        ID_G370PDT0,
        ID_G570PR20,
        ID_G355QDG0,
        ID_H4480BB_0806,
        /// <summary>
        /// Fixed negative values keep these two outcomes apart from every product number.
        /// </summary>
        ID_Unknown = -1,
        ID_Timeout = -2
    }
}
