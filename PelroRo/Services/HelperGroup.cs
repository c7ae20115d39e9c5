/*
 * Implements IGroup as plain settable data: optional number, name and card integer list.
 */
using System.Collections.Generic;
using BrilaLia.Base.Interfaces;

namespace PelroRo.Services
{
    public class HelperGroup : IGroup
    {
        public int? GroupNr { get; set; }
        public string GroupName { get; set; }
        public List<int> Cards { get; set; }
    }
}
