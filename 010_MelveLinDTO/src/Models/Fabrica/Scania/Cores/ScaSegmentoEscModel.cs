using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEscModel
    {
        public string Fixo { get; set; } = "ESI";
        // Código da Concessionária - Campo variável - Numérico 05
        [Range(0, 99999, ErrorMessage = ("Campo pode ter no máximo de 5 digitos"))]
        public int CodConc { get; set; }
        // Código da empresa do sistema - Campo variável
        [Required(ErrorMessage = "Empresa é obrigatória. ")]
        [Column("EMPRESA")]
        [Range(minimum: 0, maximum: 999999, ErrorMessage = "O campo de {0} pode ter um valor entre {1} e {2}. ")]
        public int Empresa { get; set; }
        // Código da revenda do sistema - Campo variável
        [Required(ErrorMessage = "Revenda é obrigatória. ")]
        [Column("REVENDA")]
        [Range(minimum: 0, maximum: 99, ErrorMessage = "O campo de {0} pode ter um valor entre {1} e {2}. ")]
        public int Revenda { get; set; }
        // Id de Classificação Ideal - Campo variável - Numérico 08
        [Column("ID_CLASSIFICACAO_IDEAL")]
        [Range(0, 99999999, ErrorMessage = ("Campo pode ter no máximo de 8 digitos"))]
        public int IdClassificacaoIdeal { get; set; }
        // Data da classificação - Campo Fixo - Numérico 08
        [Column("DATA_MOVTO")]
        [MaxLength(8, ErrorMessage = "O campo não pode exceder 8 caracteres")]
        public string DataMovto { get; set; }
        // Item de Estoque - Campo variável - Char 10
        [MaxLength(10, ErrorMessage = "O campo não pode exceder 10 caracteres")]
        [Column("ITEM_ESTOQUE")]
        public string ItemEstoque { get; set; }
        // Indica Tipo da Classificação padrão dos itens - Campo variável - Char 01
        // 1 -> Por demanda
        // 2 -> Não estocável
        // Para Weekend é o que determina qual técnico vai ser o responsável para atender
        // T -> Técnico rede
        // S -> Técnico Scania
        [Column("TIPO_CLASSIFICACAO")]
        [RegularExpression("[12TS]", ErrorMessage = "1 => Por demanda, 2 => Não estocável, T => Tecnico rede, S => Tecnico Scania")]
        public char? TipoClassificacao { get; set; }
        // Quantidade de Estoque Ideal - Campo variável - Numérico 04
        [Column("QTD_ESTOQUE_IDEAL")]
        [Range(0, 9999, ErrorMessage = ("Campo pode ter no máximo de 4 digitos"))]
        public int? QtdEstoqueIdeal { get; set; }
        /// <summary>
        /// The parameterless constructor leaves every field at its default so the object can be
        /// filled without a line.
        /// </summary>
        public ScaSegmentoEscModel()
        {
        }
        /// <summary>
        /// Only a line of exactly 32 characters is parsed. Any other length returns an object with
        /// default values and raises no error. Empresa, Revenda and IdClassificacaoIdeal never come
        /// from the line.
        /// </summary>
        public ScaSegmentoEscModel(string linha)
        {
            if (linha.Length == 32)
            {
                Fixo = linha.Substring(0, 3);
                CodConc = Int32.Parse(linha.Substring(3, 5));
                DataMovto = linha.Substring(8, 8);
                ItemEstoque = linha.Substring(16, 10).Trim();
                // This is read as a raw character, so the RegularExpression check applies only
                // when validation runs later.
                TipoClassificacao = linha[26];
                // Convert.ToInt32 throws on blanks here as int.Parse does. The field spans 27 to
                // 30, leaving index 31 unread.
                QtdEstoqueIdeal = Convert.ToInt32(linha.Substring(27, 4));
            }
        }
    }
}
