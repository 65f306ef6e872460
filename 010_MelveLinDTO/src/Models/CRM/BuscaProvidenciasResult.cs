using System;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// One result row from the follow-up action search, combining action columns with user names
    /// from the user table.
    /// </summary>
    public class BuscaProvidenciasResult
    {
        /// <summary>
        /// Código da Empresa
        /// <br>Campo CAC_PROVIDENCIA.EMPRESA</br>
        /// </summary>
        public int Empresa { get; set; }
        /// <summary>
        /// Código da Concessionária
        /// <br>Campo CAC_PROVIDENCIA.REVENDA</br>
        /// </summary>
        public int Revenda { get; set; }
        /// <summary>
        /// Código do contato
        /// <br>Campo CAC_PROVIDENCIA.CONTATO</br>
        /// </summary>
        public long Contato { get; set; }
        /// <summary>
        /// Código da Providência
        /// <br>Campo CAC_PROVIDENCIA.PROVIDENCIA</br>
        /// </summary>
        public long Providencia { get; set; }
        /// <summary>
        /// Data da Providência
        /// <br>Campo CAC_PROVIDENCIA.DTA_PROVIDENCIA</br>
        /// </summary>
        public DateTime DtaProvidencia { get; set; }
        /// <summary>
        /// Código do usuário que abriu a providencia
        /// <br>Campo CAC_PROVIDENCIA.USUARIO</br>
        /// </summary>
        public int Usuario { get; set; }
        /// <summary>
        /// Nome do usuário que abriu a providencia
        /// <br>Campo CAC_USUARIO.NOME_USUARIO</br>
        /// </summary>
        public string NomeUsuAbriu { get; set; }
        /// <summary>
        /// Campo CAC_PROVIDENCIA.USUARIO_ENCAMINHADO
        /// </summary>
        public int UsuarioEncaminhado { get; set; }
        /// <summary>
        /// Nome do usuário encaminhado
        /// <br>Campo CAC_USUARIO.NOME_USUARIO</br>
        /// </summary>
        public string NomeUsuEncaminhado { get; set; }
        /// <summary>
        /// Campo CAC_PROVIDENCIA.DES_PROVIDENCIA
        /// </summary>
        public string DesProvidencia { get; set; }
    }
}
