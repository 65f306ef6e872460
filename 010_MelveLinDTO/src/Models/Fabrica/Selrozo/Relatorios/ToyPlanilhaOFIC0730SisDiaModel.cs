using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo.Relatorios
{
    /// <summary>
    /// Responsável por encapsular as informações da planilha OFIC0730 xlsx coletado da sisdia
    /// </summary>
	public class ToyPlanilhaOFIC0730SisDiaModel
    {
        /// <summary>
        /// Peça
        /// </summary>
        [Required]
        public string Produto { get; set; }
        /// <summary>
        /// Quantidade Disponível da peça
        /// </summary>
        [Required]
        public float Disponivel { get; set; }
        /// <summary>
        /// Custo de reposição do item
        /// </summary>
        [Required]
        public float CustoReposicao { get; set; }
        /// <summary>
        /// Itens mad
        /// </summary>
        [Required]
        public float Mad { get; set; }
        /// <summary>
        /// Valor Mad
        /// </summary>
        [Required]
        public float Vlr_mad { get; set; }
        /// <summary>
        /// Valor Disponível
        /// </summary>
        [Required]
        public float Vlr_disponivel { get; set; }
        /// <summary>
        /// Quantidade de dias para fornecer a peça
        /// </summary>
        [Required]
        public float Dias_fornec { get; set; }
    }

    /// <summary>
    /// Responsável por encapsular as informações das informações da planilha OFIC0730 xlsx coletado da sisdia
    /// </summary>
    public class ToyPlanilhaOFIC0730SisDiaArquivo
    {
        /// <summary>
        /// Nome do arquivo inserido
        /// </summary>
        public string NomeArquivo { get; set; }
        /// <summary>
        /// Conteúdo do arquivo
        /// </summary>
        public object Arquivo { get; set; }
    }

    /// <summary>
	/// Responsável por encapsular os filtros para gerar o relatórios de indicadores de gerenciamentos de peças
	/// </summary>
	public class ToyRelatorioIndicadoresDeGerenciamentoDePecasFiltros
    {
        /// <summary>
        /// Empresa do Sistema
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        /// <summary>
        /// Revenda do Sistema
        /// </summary>
        [Required]
        public int Revenda { get; set; }
        /// <summary>
        /// Provenientes da planilha OFIC0730 xlsx coletado da sisdia
        /// </summary>
        [Required]
        public List<ToyPlanilhaOFIC0730SisDiaModel> toyPlanilhaOFIC0730SisDiaModels { get; set; }
    }
}
