namespace MelveLin.DTO.Models.Faturamento
{
    #region <Inclusões>
    using System;
    using System.ComponentModel.DataAnnotations;
    #endregion

    /// <summary>
    /// Point-of-sale registration data exchanged with an outside sales process; Message and Status
    /// carry the result of the call back to the caller.
    /// </summary>
    public class FatCadastroPdvModel
    {

        /// <summary>
        /// Empresa
        /// </summary>
        public int Empresa { get; set; }


        /// <summary>
        /// Revenda
        /// </summary>
        public int Revenda { get; set; }


        /// <summary>
        /// ID do PDV
        /// </summary>
        public int IdPdv { get; set; }

        /// <summary>
        /// ID do PDV vindo de fora
        /// </summary>
        public string PosId { get; set; }


        /// <summary>
        /// Descrição do PDV vindo de fora
        /// </summary>
        public string PosDescription { get; set; }


        /// <summary>
        /// Código externo, mas na verdade é um código de revenda interno do DMS
        /// </summary>
        public string ExternalCode { get; set; }


        /// <summary>
        /// Data da ativação do PDV
        /// </summary>
        [DataType(DataType.Date)]
        public DateTime DateActive { get; set; }


        /// <summary>
        /// Chave setada no appsettings ou como uma variável de ambiente com o identificador do canal conforme enviado na tabela FAT_TOKEN_CHANNEL
        /// no campo Channel e na API do processo de vendas
        /// </summary>
        public string Channel { get; set; }


        /// <summary>
        /// Mensagem de retorno
        /// </summary>
        public string Message { get; set; }


        /// <summary>
        /// Status de retorno - ERROR ou OK
        /// </summary>
        public string Status { get; set; }
    }
}
