using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Contabilidade.AtivoFixo
{
    /// <summary>
    /// Asset lookup request. The asset is keyed by Bem and Agregado within the company and dealer
    /// it inherits.
    /// </summary>
    public class DadosBemRequest : BaseIntegracaoModel
    {        
        /// <summary>
        /// Parâmetro que preenche a request para a busca no banco
        /// </summary>
        public long Bem { get; set; }
        public int Agregado { get; set; }
    }

    /// <summary>
    /// The response adds the asset account and cost centre to the request keys.
    /// </summary>
    public class DadosBemModel : DadosBemRequest
    {
        /// <summary>
        /// Parâmetros que preenchem a resposta da request para o front
        /// </summary>
        public long ContaPatrimonial { get; set; }
        public string? DesContaPatrimonial { get; set; }
        public int CentroCusto { get; set; }
        public string? DesCentroCusto { get; set; }
    }
}
