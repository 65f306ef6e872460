/*
 * Combines a boolean flag with a list of ParametroConfiguracaoAbaModel entries, and the list stays
 * null until assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class ParametrosTelaFechamentoOS
    {
        public bool HabilitarAbaEnderecos { get; set; }

        public List<ParametroConfiguracaoAbaModel> ConfiguracaoAbas { get; set; }
    }
}
