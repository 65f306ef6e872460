/*
 * Response pairing the user's function list with a maintenance configuration. ConfigManutencao
 * holds one text field, SubtituicaoMarca, and eight booleans. Nothing here sets them, so
 * FuncoesUsuario and the text start null and every flag starts false.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class ObterPermissoesGeraisResponseModel
    {
        public List<RespostaFuncao> FuncoesUsuario { get; set; }
        public ConfigManutencao Configuracao { get; set; }
    }

    public class ConfigManutencao
    {
        public string SubtituicaoMarca { get; set; }
        public bool btnTotalizaHabilita { get; set; }
        public bool btnCondPagtoHabilita { get; set; }
        public bool btnConsolidaHabilita { get; set; }
        public bool btnRateioContabilHabilita { get; set; }
        public bool btnImportarHabilita { get; set; }
        public bool btnVerificaNFHabilita { get; set; }
        public bool HabilitaReadOnlySerie { get; set; }
        public bool HabilitaReadOnlyNroNotaFiscal { get; set; }
    }
}
