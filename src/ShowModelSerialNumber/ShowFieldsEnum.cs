/*
 * Defines bit flags that pick which identification fields to show and how to lay them out,
 * combined with bitwise OR, with composite members bundling common field and separator choices.
 */
using System;
namespace ShowModelSerialNumber {
    [Flags]
    public enum ShowFieldsEnum {
        Nothing = 0,
        SSStatus = 1 << 0,
        HostID = 1 << 1,
        InstModelNumber = 1 << 2,
        InstSerialNumber = 1 << 3,
        HostIdModelNumber = 1 << 4,
        HostIdSerialNumber = 1 << 5,
        CompanyName = 1 << 6,
        CompanyPrefix = 1 << 7,
        ComputerName = 1 << 8,
        MultiLine = 1 << 9,
        FieldNames = 1 << 10,
        /// <summary>
        /// Bit 11 is not assigned, so the values jump from 1 &lt;&lt; 10 to 1 &lt;&lt; 12.
        /// </summary>
        SeparatorSpace = 1 << 12,
        SeparatorColon = 1 << 13,
        SeparatorEqual = 1 << 14,
        InstModelName = 1 << 15,
        DefaultNimitz = SeparatorColon | SeparatorSpace | ComputerName | HostIdSerialNumber | HostIdModelNumber,
        DefaultGenericPC = SeparatorColon | SeparatorSpace | CompanyName | HostIdSerialNumber | HostIdModelNumber | InstSerialNumber | InstModelNumber,
        HostIdAll = HostID | HostIdSerialNumber | HostIdModelNumber,
        InstAll = InstModelNumber | InstSerialNumber,
        DefaultFileFormat = SeparatorColon | SeparatorSpace | FieldNames | MultiLine,
        FormatOnly = FieldNames | MultiLine | SeparatorSpace | SeparatorColon | SeparatorEqual,
        /// <summary>
        /// int.MaxValue sets bits 0 through 30, so it covers every named flag and also unnamed
        /// bits.
        /// </summary>
        All = int.MaxValue
    }
}
