/*
 * Models weekly demand per item, along with related working shapes. ToyDemandaSemanaModel is the
 * validated row keyed by empresa, revenda, itemEstoque and anoSemana, holding demand, frequency
 * counts, class codes, stock figures and an S or N incorporado flag.
 * ItemClasseEstoqueIdealMediaMensal carries similar figures as doubles, plus msgErro.
 * ClasseSubClasseAlteradas records an item's old and new class and subclass, and
 * StatusClassificacaoEstoque reports a message with error and completion flags. The two
 * Substituicao classes extend the weekly and accessory demand rows with an optional ItemEstoqueR.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyDemandaSemanaModel
    {
        [Key]
        public int empresa { get; set; }

        [Key]
        public int revenda { get; set; }

        [Key]
        public int itemEstoque { get; set; }

        [Key]
        public int anoSemana { get; set; }

        /// <summary>
        /// The pattern allows at most two decimal places, and Range caps the value at 99999.99, so
        /// 150.5 passes while 150.555 or 100000 fails.
        /// </summary>
        [Required]
        [RegularExpression(@"^\d+.?\d{0,2}$", ErrorMessage = @"Valor inválido, informar no maximo 2 casas decimais.")]
        [Range(0, 99999.99, ErrorMessage = @"Valor inválido, informar no maximo 99999.99")]
        public decimal demanda { get; set; }

        /// <summary>
        /// Required never fails on these int fields, because they cannot be null; when unset they
        /// are 0.
        /// </summary>
        [Required]
        public int frequencia { get; set; }

        [Required]
        public int frequenciaPerdida { get; set; }

        [StringLength(2, MinimumLength = 1)]
        public string classeSubClasse { get; set; }

        /// <summary>
        /// An empty string passes here, while classeSubClasse needs at least one character; both
        /// accept null, since neither is Required and StringLength ignores null.
        /// </summary>
        [StringLength(2)]
        public string classeEspecial { get; set; }

        [Required]
        [RegularExpression(@"^\d+.?\d{0,2}$", ErrorMessage = @"Valor inválido, informar no maximo 2 casas decimais.")]
        [Range(0, 999.99, ErrorMessage = @"Valor inválido, informar no maximo 999.99")]
        public decimal estoqueSeguranca { get; set; }

        [Required]
        [RegularExpression(@"^\d+.?\d{0,2}$", ErrorMessage = @"Valor inválido, informar no maximo 2 casas decimais.")]
        [Range(0, 99999.99, ErrorMessage = @"Valor inválido, informar no maximo 99999.99")]
        public decimal mediaMensal { get; set; }

        [Required]
        [RegularExpression(@"^\d+.?\d{0,2}$", ErrorMessage = @"Valor inválido, informar no maximo 2 casas decimais.")]
        [Range(0, 99999.99, ErrorMessage = @"Valor inválido, informar no maximo 99999.99")]
        public decimal estoqueIdeal { get; set; }

        /// <summary>
        /// The attribute requires the whole value to match, so only a single S or N passes.
        /// </summary>
        [Required]
        [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
        public char incorporado { get; set; }
    }

    public class ItemClasseEstoqueIdealMediaMensal
    {
        public int itemEstoque { get; set; }
        public string? classeSubClasse { get; set; }
        public string? classeEspecial { get; set; }
        public double estoqueSeguranca { get; set; }
        public double mediaMensal { get; set; }
        public double estoqueIdeal { get; set; }
        public string? msgErro { get; set; }
        public double demandaPrevistaAcessorios { get; set; }
    }

    public class ClasseSubClasseAlteradas
    {
        /// <summary>
        /// Copy constructor that takes all nine properties from the given instance; a null argument
        /// throws NullReferenceException. The parameterless constructor below keeps
        /// object-initializer use possible.
        /// </summary>
        public ClasseSubClasseAlteradas(ClasseSubClasseAlteradas classeSubClasseAlteradas)
        {
            empresa = classeSubClasseAlteradas.empresa;
            revenda = classeSubClasseAlteradas.revenda;
            itemEstoque = classeSubClasseAlteradas.itemEstoque;
            itemEstoquePub = classeSubClasseAlteradas.itemEstoquePub;
            desItemEstoque = classeSubClasseAlteradas.desItemEstoque;
            classeAntiga = classeSubClasseAlteradas.classeAntiga;
            subClasseAntiga = classeSubClasseAlteradas.subClasseAntiga;
            classeNova = classeSubClasseAlteradas.classeNova;
            subClasseNova = classeSubClasseAlteradas.subClasseNova;
        }
        public ClasseSubClasseAlteradas() { }
        public int empresa { get; set; }
        public int revenda { get; set; }
        public int itemEstoque { get; set; }
        public string itemEstoquePub { get; set; }
        public string desItemEstoque { get; set; }
        public string classeAntiga { get; set; }
        public string subClasseAntiga { get; set; }
        public string classeNova { get; set; }
        public string subClasseNova { get; set; }
    }

    public class StatusClassificacaoEstoque
    {
        public string mensagem { get; set; }
        public bool erro { get; set; }
        public bool concluido { get; set; }
        public DateTime dtaRegistro { get; set; }
    }

    public class ClasseSubClasseClasseEspecialAnoSemana
    {
        public int itemEstoque { get; set; }
        public string classeSubClasse { get; set; }
        public string classeEspecial { get; set; }
    }

    /// <summary>
    /// Inherits every validated weekly field and adds ItemEstoqueR, which stays null when unset.
    /// </summary>
    public class SubstituicaoPecasToyDemandaSemanaModel : ToyDemandaSemanaModel
    {
        public int? ItemEstoqueR { get; set; }
    }

    public class SubstituicaoPecasToyDemandaAcessorioModel : ToyDemandaAcessoriosModel
    {
        public int? ItemEstoqueR { get; set; }
    }
}
