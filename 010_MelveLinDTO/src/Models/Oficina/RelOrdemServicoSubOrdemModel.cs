/*
 * Describes the rows of a sub-order report for one OS: company names, order header, vehicle,
 * client, and each solicitation with its service and mechanic. Each row also carries the seller,
 * the user, barcode text and an image field. A second class carries only the barcode, mechanic and
 * image fields. No member is validated, and none is nullable apart from the strings.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class RelOrdemServicoSubOrdemModel
    {
        public string CodBarras { get; set; }
        public string RazaoSocial { get; set; }
        public string NomeFantasia { get; set; }
        public int NroOs { get; set; }
        public int Contato { get; set; }
        /// <summary>
        /// DtaEmissao, DtaPrometida and DtaAgendamento are non-nullable, so a missing date shows as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DtaEmissao { get; set; }
        public DateTime DtaPrometida { get; set; }
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public string Placa { get; set; }
        public string Chassi { get; set; }
        public int NroPrisma { get; set; }
        public string CorPrisma { get; set; }
        public decimal Kilometragem { get; set; }
        public string Modelo { get; set; }
        public string DesModelo { get; set; }
        public int NroSolicitacao { get; set; }
        public string DesSolicitacao { get; set; }
        public string TipoServico { get; set; }
        public string DesDiagnostico { get; set; }
        public string Observacao { get; set; }
        public string DesTipoServico { get; set; }
        public string MaoDeObra { get; set; }
        public string DesResumida { get; set; }
        public int NroLancamento { get; set; }
        /// <summary>
        /// Quantidade and QtdTotal are decimal here, unlike the double Quantidade of OfiPecasAux.
        /// </summary>
        public decimal Quantidade { get; set; }
        public decimal QtdTotal { get; set; }
        public int Mecanico { get; set; }
        public string NomeMecanico { get; set; }
        public DateTime DtaAgendamento { get; set; }
        public int Vendedor { get; set; }
        public string NomeVendedor { get; set; }
        public string UserName { get; set; }
        public string ImagemCB { get; set; }
    }

    public class RelOrdemServicoSubOrdemMecanicosModel
    {
        public string CodBarras { get; set; }
        public int Mecanico { get; set; }
        public string NomeMecanico { get; set; }
        public string ImagemCB { get; set; }
    }
}
