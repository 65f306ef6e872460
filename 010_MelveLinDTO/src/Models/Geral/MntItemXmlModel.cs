/*
 * Pairs each value in an Xml copy and a Cad copy: item code and description as strings, and Cest,
 * Ncm and Extipi as ints. EntradasImportaNfe holds a list of these.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System.ComponentModel.DataAnnotations.Schema;

    public class MntItemXmlModel
    {
        public string ItemEstoqueXml { get; set; }

        public string DesItemEstoqueXml { get; set; }

        public string ItemEstoque { get; set; }

        public string DesItemEstoque { get; set; }

        /// <summary>
        /// The int fields drop leading zeros, so "0123" and "123" both store 123.
        /// </summary>
        public int CestXml { get; set; }

        public int CestCad { get; set; }

        public int NcmXml { get; set; }

        public int NcmCad { get; set; }

        public int ExtipiXml { get; set; }

        public int ExtipiCad { get; set; }
    }
}
