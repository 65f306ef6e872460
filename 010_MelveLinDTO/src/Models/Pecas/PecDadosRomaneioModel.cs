/*
 * Header data of one pick list: list number and single-char transaction type, requesting
 * department and person, carrier, printer and print order, client, vehicle model and years,
 * service order, mechanic, volume number, a note and a nested tool-list header.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecDadosRomaneioModel
    {
        public int Romaneio { get; set; }
        public int Contato { get; set; }
        public char TipoTransacaoRomaneio { get; set; }
        public string NomeAbreviadoDepartamento { get; set; }
        public string NomeTransportadora { get; set; }
        /// <summary>
        /// DtaRequisicao and OrdemImpressao are the only nullable members; every other number reads
        /// 0 when unset, so 0 cannot be told apart from a missing value.
        /// </summary>
        public DateTime? DtaRequisicao { get; set; }
        public int Departamento { get; set; }
        public string ModeloVeiculo { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int CodigoOrigem { get; set; }
        public int Impressora { get; set; }
        public int Cliente { get; set; }
        public int NumeroVolume { get; set; }
        public int NumeroOS { get; set; }
        public string Mecanico { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public CabecalhoRomaneioFerramentas CabecalhoRomaneioFerramentas { get; set; }
        public string Nome { get; set; }
        public string Requisitante { get; set; }
        public int? OrdemImpressao { get; set; }
        public string Observacao { get; set; }
    }
}
