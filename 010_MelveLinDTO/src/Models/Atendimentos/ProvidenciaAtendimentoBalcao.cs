using System;

namespace MelveLin.DTO.Models.Atendimentos
{
    /// <summary>
    /// Action recorded on a counter service record.
    /// </summary>
    public class ProvidenciaAtendimentoBalcao
    {
        /// <summary>
        /// DATA DA PROVIDÊNCIA
        /// </summary>
        public DateTime DtaProvidencia { get; set; }

        /// <summary>
        /// NOME DO USUÁRIO
        /// </summary>
        public string Nome { get; set; }

        /// <summary>
        /// DESCRIÇÃO DA PROVIDÊNCIA
        /// </summary>
        public string DesProvidencia { get; set; }
    }
}
