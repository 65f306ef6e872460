using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Peca
{
    /// <summary>
    /// A check-in as the Apollo app loads it: the MOB_CHECKIN header (the upper-case members are the
    /// raw columns of the service visit and model), the vehicle, its requests, checklist items by
    /// category and evidences.
    /// </summary>
    public class RetornoCheckinModel
    {
        public long CodigoCheckin { get; set; }
        public int CodigoTipoVeiculo { get; set; }
        public string PlacaVeiculo { get; set; }
        public string Proprietario { get; set; }
        public int CodigoConsultor { get; set; }
        public string NomeConsultor { get; set; }
        public string NivelCombustivel { get; set; }
        public DateTime? DataHoraBanco { get; set; }
        public string Observacao { get; set; }
        public int? Quilometragem { get; set; }
        public string CorPrisma { get; set; }
        public string NumeroPrisma { get; set; }
        public string veiculo { get; set; }
        public string ANO_FABRICACAO { get; set; }
        public string ANO_MODELO { get; set; }
        public int? ID_TIPO_VEICULO_DRARORO { get; set; }
        public string CHASSI { get; set; }
        public VeiculoClienteModel VeiculoCliente { get; set; }
        public List<SolicitacoesModel> Solicitacoes { get; set; }
        public List<CodigosItemChecklistCategoriaModel> CodigosItemChecklistCategoria { get; set; } = new List<CodigosItemChecklistCategoriaModel>();
        public List<EvidenciasModel> Evidencias { get; set; }
        public string JsonEvidencia { get; set; }
    }
}
