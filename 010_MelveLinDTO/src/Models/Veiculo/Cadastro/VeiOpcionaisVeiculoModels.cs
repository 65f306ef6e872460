using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Modelo da tabela dos opcionais de veiculo
    /// </summary>
    public class VeiOpcionaisVeiculoModels
    {
        /// <summary>
        /// Código do opcional
        /// </summary>
        [Range(0, 999999)]
        [Required]
        [Column("OPCIONAL")]
        public int opcional { get; set; }

        /// <summary>
        /// Descrição do opcional
        /// </summary>
        [StringLength(40, MinimumLength = 1)]
        [Required]
        [Column("DES_OPCIONAL")]
        public string desOpcional { get; set; }

        /// <summary>
        /// Opcional que vem do Web estoque de Usados
        /// </summary>
        [Range(0, 9999999)]
        [Column("OPCIONAL_WEB_USADOS")]
        public int? opcionalWebUsados { get; set; }

        /// <summary>
        /// Define se apenas o DMS poderá alterar o opcional
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        [Column("TORRE")]
        public char? torre { get; set; }

        /// <summary>
        /// 	Chave única gerada no IntegraCarros. Utilizado para identificar pacotes que possuem códigos iguais.
        /// </summary>
        [Range(0, 99999)]
        [Column("ID_ICARROS")]
        public int? idICarros { get; set; }
    }
}
