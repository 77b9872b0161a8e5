/*
 * Maps between a logical drive letter and the physical disk behind it by querying WMI. Both
 * methods walk every Win32_DiskDrive, then its partitions through Win32_DiskDriveToDiskPartition,
 * then each partition's logical disks through Win32_LogicalDiskToPartition, and return at the
 * first match. One reads a disk's Signature and SerialNumber from a letter, and the other finds a
 * letter from a Signature. When nothing matches, each returns a sentinel string instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace Util_USB_LowLevel
{
    public static class Drive_Win32Util
    {
        /// <summary>
        /// Member names double as WMI property names through ToString(), so renaming a member
        /// changes which disk property is read.
        /// </summary>
        public enum PropietàStiaticheDisco
        {
            Signature,
            SerialNumber,
        };
        /// <summary>
        /// VolumeName is compared case-insensitively with the logical disk's DeviceId, so "e:"
        /// matches "E:". Disks whose Signature is null are never matched.
        /// </summary>
        public static Dictionary<PropietàStiaticheDisco, string> GetSignatureFromLetter(String VolumeName)
        {
            using (ManagementObjectSearcher disks = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive"))
            {
                foreach (ManagementObject disk in disks.Get())
                {
                    string Signature = "";
                    try
                    {
                        // An exception while reading Signature is swallowed here, so the walk
                        // still goes on to this disk's partitions.
                        if (disk[PropietàStiaticheDisco.Signature.ToString()] != null)
                            Signature = disk[PropietàStiaticheDisco.Signature.ToString()].ToString();
                    }
                    catch (Exception)
                    {
                    }
                    string _devicID = disk["DeviceID"].ToString();
                    _devicID = _devicID.Replace(@"\", "\\");
                    // First hop of the walk: this disk's partitions, keyed by its DeviceID.
                    string AssociatorsQuery = @"ASSOCIATORS OF {Win32_DiskDrive.DeviceID='" + _devicID + @"'} WHERE AssocClass = Win32_DiskDriveToDiskPartition";
                    using (ManagementObjectSearcher partitions = new ManagementObjectSearcher(AssociatorsQuery))
                    {
                        foreach (ManagementObject partition in partitions.Get())
                        {
                            // Second hop: the logical disks on this partition, whose DeviceId is a
                            // letter with a colon, such as "C:".
                            string logicalDisksQuery = "ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" + partition["deviceId"] + "'} WHERE AssocClass = Win32_LogicalDiskToPartition";
                            using (ManagementObjectSearcher logicalDisks = new ManagementObjectSearcher(logicalDisksQuery))
                            {
                                foreach (ManagementObject logicalDisk in logicalDisks.Get())
                                {
                                    try {
                                        // If SerialNumber is null, its ToString throws inside the
                                        // initializer; the catch drops that match and the loop
                                        // moves on to the next logical disk.
                                        if (logicalDisk["DeviceId"] != null && disk[PropietàStiaticheDisco.Signature.ToString()] != null)
                                            if (logicalDisk["DeviceId"].ToString().ToUpper() == VolumeName.ToUpper())
                                                return new Dictionary<PropietàStiaticheDisco, string>
                                {
                                    { PropietàStiaticheDisco.Signature,    disk[PropietàStiaticheDisco.Signature.ToString()].ToString()}
                                    ,{ PropietàStiaticheDisco.SerialNumber, disk[PropietàStiaticheDisco.SerialNumber.ToString()].ToString()}
                                };
                                    }
                                    catch (Exception)
                                    {
                                    
                                    }
                                }
                            }

                        }
                    }
                }
            }
            // Reached only when no logical disk matched; callers must test for "Errore" in both
            // entries rather than for null or an exception.
            return new Dictionary<PropietàStiaticheDisco, string>
                                {
                                    { PropietàStiaticheDisco.Signature,    "Errore"}
                                    ,{ PropietàStiaticheDisco.SerialNumber, "Errore"}
                                };
        }


        /// <summary>
        /// Returns the DeviceId, such as "E:", of the first logical disk found on a disk whose
        /// Signature equals Siganture case-insensitively. A disk with several lettered partitions
        /// yields only the first one WMI enumerates.
        /// </summary>
        public static string GetLetterFromSignature(String Siganture)
        {

            using (ManagementObjectSearcher disks = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive"))
            {
                foreach (ManagementObject disk in disks.Get())
                {
                    string Signature = "";
                    try
                    {
                        if (disk[PropietàStiaticheDisco.Signature.ToString()] != null)
                            Signature = disk[PropietàStiaticheDisco.Signature.ToString()].ToString();
                    }
                    catch (Exception)
                    {
                    }
                    string _devicID = disk["DeviceID"].ToString();
                    _devicID = _devicID.Replace(@"\", "\\");
                    string AssociatorsQuery = @"ASSOCIATORS OF {Win32_DiskDrive.DeviceID='" + _devicID + @"'} WHERE AssocClass = Win32_DiskDriveToDiskPartition";
                    using (ManagementObjectSearcher partitions = new ManagementObjectSearcher(AssociatorsQuery))
                    {
                        foreach (ManagementObject partition in partitions.Get())
                        {
                            string logicalDisksQuery = "ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" + partition["deviceId"] + "'} WHERE AssocClass = Win32_LogicalDiskToPartition";
                            using (ManagementObjectSearcher logicalDisks = new ManagementObjectSearcher(logicalDisksQuery))
                            {
                                foreach (ManagementObject logicalDisk in logicalDisks.Get())
                                {
                                    try
                                    {
                                        // Signature is compared in its string form, so a caller
                                        // must pass the same text that GetSignatureFromLetter
                                        // returns.
                                        if (logicalDisk["DeviceId"] != null && disk[PropietàStiaticheDisco.Signature.ToString()] != null)
                                            if (disk[PropietàStiaticheDisco.Signature.ToString()].ToString().ToUpper() == Siganture.ToUpper())
                                                return logicalDisk["DeviceId"].ToString();
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }
                            }
                        }
                    }
                }
            }


            // No-match sentinel; it differs from the "Errore" used by GetSignatureFromLetter.
            return "Err";
        }
    }
}
