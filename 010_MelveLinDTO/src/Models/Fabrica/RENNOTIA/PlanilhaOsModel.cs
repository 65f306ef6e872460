/*
 * Row shapes for an OS spreadsheet. PlanilhaOsModel is one flat row identified by Empresa,
 * Revenda, contact and request number, followed by lettered columns. The smaller classes share
 * keys through inheritance. PlanilhaOsChaveContatoModel keys by contact and invoice number.
 * PlanilhaOsChaveModel keys by OS number and service type. Each derived class carries its base key
 * plus its own values, so code that handles the base type can read the key of any of them.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class PlanilhaOsModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        /// <summary>
        /// CampoA to CampoY are lettered columns; CampoC is an int and CampoL a nullable DateTime,
        /// and every other one is a string.
        /// </summary>
        public string CampoA { get; set; }
        public string CampoB { get; set; }
        public int CampoC { get; set; }
        public string CampoD { get; set; }
        public string CampoE { get; set; }
        public string CampoF { get; set; }
        public string CampoG { get; set; }
        public string CampoH { get; set; }
        public string CampoI { get; set; }
        public string CampoJ { get; set; }
        public string CampoK { get; set; }
        public DateTime? CampoL { get; set; }
        public string CampoM { get; set; }
        public string CampoN { get; set; }
        public string CampoO { get; set; }
        public string CampoP { get; set; }
        public string CampoQ { get; set; }
        public string CampoR { get; set; }
        public string CampoS { get; set; }
        public string CampoT { get; set; }
        public string CampoV { get; set; }
        public string CampoU { get; set; }
        public string CampoW { get; set; }
        public string CampoX { get; set; }
        public string CampoY { get; set; }

    }
    /// <summary>
    /// Shared key of Empresa, Revenda, contact and invoice number, inherited by
    /// PlanilhaOsNotaServicoModel and PlanilhaOsNotaServicoFechadaModel.
    /// </summary>
    public class PlanilhaOsChaveContatoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NumeroNotaFiscal { get; set; }
    }
    public class PlanilhaOsNotaServicoModel : PlanilhaOsChaveContatoModel
    {
        public string SerieNotaFiscal { get; set; }
        public string TipoServico { get; set; }
        /// <summary>
        /// Quantidade and Valor are decimal, so amounts keep exact base-10 values instead of binary
        /// floating-point rounding.
        /// </summary>
        public decimal Quantidade { get; set; }
        public decimal Valor { get; set; }
    }
    /// <summary>
    /// Shared key of Empresa, Revenda, OS number and service type, inherited by PlanilhaOsCdtModel
    /// and PlanilhaOsServicoModel.
    /// </summary>
    public class PlanilhaOsChaveModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public string TipoServico { get; set; }
    }

    public class PlanilhaOsCdtModel : PlanilhaOsChaveModel
    {
        /// <summary>
        /// HoraInicio may be null, but HoraReal is a non-nullable decimal that reads 0 when never
        /// set.
        /// </summary>
        public DateTime? HoraInicio { get; set; }
        public decimal HoraReal { get; set; }
    }

    public class PlanilhaOsServicoModel : PlanilhaOsChaveModel
    {
        public decimal UnidadeTempo { get; set; }
    }

    public class PlanilhaOsNotaServicoFechadaModel : PlanilhaOsChaveContatoModel
    {
        /// <summary>
        /// Adds only an optional entry or exit date to the contact-and-invoice key.
        /// </summary>
        public DateTime? DataEntradaSaida { get; set; }
    }
}
