/*
 * Carries the filter values for a vehicle model search, with each property tied to its column name
 * through Column and the company code plus the two boolean switches marked Required.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class BuscaModeloRequest
    {
        #region Propriedades
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column("FILTRAR_TODOS")]
        public bool blnFiltrarTodos { get; set; }
        [Column("MODELO")]
        public string CodigoModelo { get; set; }
        [Column("DES_MODELO")]
        public string DescricaoModelo { get; set; }
        [Column("MODELO_SERVICO")]
        public string ModeloServico { get; set; }
        [Column("FAMILIA")]
        public int Familia { get; set; }
        [Column("CATEGORIA_VEICULO")]
        public int CategoriaVeiculo { get; set; }
        [Column("MODELO_SELROZO")]
        public string ModeloVeiculoSelrozo { get; set; }
        [Column("MODELO_KATASHIKI")]
        public string ModeloKatashiki { get; set; }
        /// <summary>
        /// The two year filters are nullable, so an unset year stays null and is not read as 0,
        /// while Familia and CategoriaVeiculo are plain ints that default to 0.
        /// </summary>
        [Column("BUILD_YEAR")]
        public int? AnoFabricacao { get; set; }
        [Column("MODEL_YEAR")]
        public int? AnoModelo { get; set; }
        [Required]
        [Column("FILTRAR_ATIVOS_LDV")]
        public bool blnFiltrarAtivosLDV { get; set; }
        #endregion  //Propriedades
    }
}
