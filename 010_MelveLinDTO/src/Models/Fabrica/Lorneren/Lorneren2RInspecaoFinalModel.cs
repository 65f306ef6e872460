namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    using System.Collections.Generic;

    /// <summary>
    ///     Model do preenchimento da lista de inspeção final para ITL/INL/Lorneren
    /// </summary>
    public class LornerenInspecaoFinalModel
    {
        /// <summary>
        ///     Lista dos procedimentos
        /// </summary>
        public List<LornerenInspecaoFinalProcedimenoModel> ProcedimentoList { get; set; }

        /// <summary>
        ///     Lista das soluções
        /// </summary>
        public List<LornerenInspecaoFinalSolucaoModel> SolucaoList { get; set; }

        /// <summary>
        ///     Lista das opções estáticas fixas na tela
        /// </summary>
        public List<LornerenInspecaoFinalEstaticoModel> EstaticoList { get; set; }

        /// <summary>
        ///     Lista das opções dinamicas dadas por parametrizações
        /// </summary>
        public List<LornerenInspecaoFinalDinamicoModel> DinamicoList { get; set; }
    }

    /// <summary>
    ///     Estrutura dd plano de inspeção de veículo
    /// </summary>
    public class LornerenInspecaoFinalProcedimenoModel
    {
        /// <summary>
        ///     Identificador da Questão
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        ///     Questão levantada na inspeção
        /// </summary>
        public string Procedimento { get; set; }

        /// <summary>
        ///     Observação da Questão
        /// </summary>
        public string Observacao { get; set; }

        /// <summary>
        ///     Status da inspeção
        /// </summary>
        public string Check { get; set; }
    }

    /// <summary>
    /// One possible solution offered on the final inspection checklist.
    /// </summary>
    public class LornerenInspecaoFinalSolucaoModel
    {
        /// <summary>
        ///     Identificador da solução
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        ///     Descrição da solução
        /// </summary>
        public string Descricao { get; set; }
    }

    /// <summary>
    /// Fixed checklist option, together with whether it was ticked.
    /// </summary>
    public class LornerenInspecaoFinalEstaticoModel
    {
        /// <summary>
        ///     Identificador do registro
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        ///     Descrição do campo
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        ///     Controle de marcação
        /// </summary>
        public bool Marcacao { get; set; }
    }

    /// <summary>
    /// Same shape as the static option, but the entries come from parameter settings.
    /// </summary>
    public class LornerenInspecaoFinalDinamicoModel
    {
        /// <summary>
        ///     Identificador do registro
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        ///     Descrição do campo
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        ///     Controle de marcação
        /// </summary>
        public bool Marcacao { get; set; }
    }
}
