using System;
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Objeto de Transferencia de dados da Nota Fiscal Eletrônica.
    /// </summary>
    public class DadosNfeModel
    {
        /// <summary>
        /// Número da Nota Fiscal.
        /// </summary>
        public long NumeroNotaFiscal { get; set; }

        /// <summary>
        /// Série da Nota Fiscal.
        /// </summary>
        public string? SerieNotaFiscal { get; set; }

        /// <summary>
        /// Chave de Acesso da Nota Fiscal Eletrônica NFE.
        /// </summary>
        public string? NfeChaveAcesso { get; set; }

        /// <summary>
        /// Código da Data de Envio da NFe gerada.
        /// </summary>
        public DateTime? NfeDataEnvio { get; set; }

        /// <summary>
        /// Data de Validação da NF-e
        /// </summary>
        public DateTime DataDocumento { get; set; }

        /// <summary>
        /// Valor Total da Nota Fiscal.
        /// </summary>
        public decimal TotalNotaFiscal { get; set; }

        /// <summary>
        /// CPF final do Cliente.
        /// </summary>
        public string? CgcCpf { get; set; }

    }
}
