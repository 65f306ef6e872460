/*
 * ToyClasseSubClasseSsdModel is a validated row keyed by empresa, revenda, classeSubClasse and
 * classeEspecial that holds one decimal estoqueSeguranca. ItemEstoqueSeguranca is a per-item
 * record with no parameterless constructor, so every instance starts from its ten constructor
 * arguments. ListaMediaSSD pairs a dias count with a quantidade.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyClasseSubClasseSsdModel
    {
        [Key]
        public int empresa { get; set; }

        [Key]
        public int revenda { get; set; }

        [Key]
        [StringLength(2, MinimumLength = 1)]
        public string classeSubClasse { get; set; }

        /// <summary>
        /// Exactly two characters are required, so an empty string or a single character fails.
        /// </summary>
        [Key]
        [StringLength(2, MinimumLength = 2, ErrorMessage ="Se não houver Classe Especial, infomar '  '.")]
        public string classeEspecial { get; set; }

        /// <summary>
        /// The pattern allows at most two digits after the separator, and Range caps the value at
        /// 999.99, so 12.34 passes while 12.345 or 1000 fails.
        /// </summary>
        [Required]
        [RegularExpression(@"^\d+.?\d{0,2}$", ErrorMessage = @"Valor inválido, informar no maximo 2 casas decimais.")]
        [Range(0, 999.99, ErrorMessage = @"Valor inválido, informar no maximo 999.99")]
        public decimal estoqueSeguranca { get; set; }
    }

    public class ItemEstoqueSeguranca
    {
        /// <summary>
        /// Assigns each argument to the property of the same name, with no checks or conversion.
        /// </summary>
        public ItemEstoqueSeguranca(int itemEstoque, string itemEstoquePub, string desItemEstoque, string classeSubClasse, double maiorDemanda, double mediaDemanda, double fator, int dias, double estoqueSegurancaAtual, string simNao)
        {
            this.itemEstoque = itemEstoque;
            this.itemEstoquePub = itemEstoquePub;
            this.desItemEstoque = desItemEstoque;
            this.classeSubClasse = classeSubClasse;
            this.maiorDemanda = maiorDemanda;
            this.mediaDemanda = mediaDemanda;
            this.fator = fator;
            this.dias = dias;
            this.estoqueSegurancaAtual = estoqueSegurancaAtual;
            this.simNao = simNao;
        }

        public int itemEstoque { get; set; }
        public string itemEstoquePub { get; set; }
        public string desItemEstoque { get; set; }
        public string classeSubClasse { get; set; }
        public double maiorDemanda { get; set; }
        public double mediaDemanda { get; set; }
        public double fator { get; set; }
        public int dias { get; set; }
        public double estoqueSegurancaAtual { get; set; }
        public string simNao { get; set; }
    }

    public class ListaMediaSSD
    {
        public int dias { get; set; }
        public int quantidade { get; set; }
    }
}
