/*
 * Defines the shapes for log retention configuration. SisLogConfigBaseModel keeps the per-severity
 * settings as a typed list, while SisLogConfigModel keeps Configuracao as one string. The branch
 * model and the special model scope settings by Empresa and Revenda, and each turns those codes
 * into a readable CodigoFilial label by the same rule. SisLogConfigCompletaModel gathers the
 * branch, process and special settings, the detail sets and the user's create, edit and delete
 * flags into one object.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.SisLog
{
    public class SisLogConfigBaseModel
    {
        public int? Id { get; set; }
        public string Descricao { get; set; }
        public List<SisLogConfigDiasRetencaoModel> Configuracao { get; set; }
    }

    public class SisLogConfigModel
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
        public string Configuracao { get; set; }
    }

    public class SisLogConfigFilialModel
    {
        /// <summary>
        /// Builds the label from the codes in a fixed order. Empresa -1 or 0 decides the label
        /// whatever Revenda holds; only after that does Revenda -1 or 0 pick a text naming the
        /// Empresa, and any other pair prints as Empresa.Revenda. For example, Empresa 5 with
        /// Revenda -1 gives the "demais revendas" text for Empresa 5, while Empresa 5 with Revenda
        /// 2 gives "5.2".
        /// </summary>
        public string CodigoFilial
        {
            get
            {
                if (Empresa == -1) // -1: todas as filiais que não possuem configuração definida
                    return "Todas as filiais que não possuem configuração definida";
                if (Empresa == 0) // 0: eventos que não dependem do código da filial
                    return "Eventos que não dependem do código da filial";
                // Reached only when Empresa is neither -1 nor 0, so any other Empresa value,
                // negative or not, comes to these Revenda checks.
                if (Revenda == -1)
                    return $"Todas as demais revendas da Empresa {Empresa}";
                if (Revenda == 0)
                    return $"Todos os eventos da Empresa {Empresa} que não dependem da Revenda";

                return $"{Empresa}.{Revenda}";
            }
        }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int MaximoNumeroRegistros { get; set; }
        public int ConfigRetencao { get; set; }
        public string NomeConfiguracao { get; set; }
        public string ConfigAdicional { get; set; }

    }
    /// <summary>
    /// Adds an Empresa, Revenda and Processo scope, plus process names, to the inherited severity
    /// and retention day counts.
    /// </summary>
    public class SisLogConfigRetencaoEspecialModel : SisLogConfigDiasRetencaoModel
    {
        /// <summary>
        /// Follows the same label rule as SisLogConfigFilialModel.CodigoFilial, so both must change
        /// together to keep branch labels consistent.
        /// </summary>
        public string CodigoFilial
        {
            get
            {
                if (Empresa == -1) // -1: todas as filiais que não possuem configuração definida
                    return "Todas as filiais que não possuem configuração definida";
                if (Empresa == 0) // 0: eventos que não dependem do código da filial
                    return "Eventos que não dependem do código da filial";
                if (Revenda == -1)
                    return $"Todas as demais revendas da Empresa {Empresa}";
                if (Revenda == 0)
                    return $"Todos os eventos da Empresa {Empresa} que não dependem da Revenda";

                return $"{Empresa}.{Revenda}";
            }
        }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public EnumListaProcessos Processo { get; set; }
        public string NomeProcesso { get; set; }
        public string NomeOriginalDoProcesso { get; set; }
    }
    public class SisLogConfigCompletaModel
    {
        public List<SisLogConfigFilialModel> ConfiguracoesPorFilial { get; set; }
        public List<SisProcessoLogModel> ConfiguracoesPorProcesso { get; set; }
        public List<SisLogConfigRetencaoEspecialModel> ConfiguracoesEspeciais { get; set; }
        public List<SisLogConfigBaseModel> DetalhesConfiguracao { get; set; }
        public SisLogPermissoesUsuarioModel PermissoesUsuario { get; set; }
    }

    public class SisLogPermissoesUsuarioModel
    {
        public bool PermiteCriarConfiguracao { get; set; }
        public bool PermiteEditarConfiguracao { get; set; }
        public bool PermiteExcluirConfiguracao { get; set; }
    }
}
