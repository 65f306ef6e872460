/*
 * Initial data: three boolean flags, a Marca string and an enumerable of OfiMecanicoModel entries.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico
{
    public class ResponseInicializacaoModel
    {
        public bool PossuiPermissaoFuncao843 { get; set; }
        public bool UsaIntegracaoSimova { get; set; }
        public bool UtilizaServiceBoxPsa { get; set; }
        public string Marca { get; set; }
        public IEnumerable<OfiMecanicoModel> Mecanicos { get; set; }
    }
}
