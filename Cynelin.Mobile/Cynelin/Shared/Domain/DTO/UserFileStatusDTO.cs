/*
 * Minimal status view of one user file: its id and its FileStatus, whose numeric values are listed
 * in the Description attribute.
 */
using System;
using System.ComponentModel;

namespace Cynelin.Shared.Domain.DTO
{
    public class UserFileStatusDTO
    {
        public Guid Id { get; set; }
        /// <summary>
        /// Returns file status
        /// </summary>
        [Description("PaymentOverdue = -1, None = 0, New = 1, ImageScanning = 5, ImageScanned = 10, TextScanning = 15, AIDetecting = 17, Done = 20, Error = 30,")]
        public FileStatus Status { get; set; }
    }
}
