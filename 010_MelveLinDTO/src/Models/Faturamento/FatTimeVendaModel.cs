using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Classe model para encontrar dados
    /// </summary>
    public class FatTimeVendaModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required][Range(0, 999999)]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da Revenda
        /// </summary>
        [Required][Range(0, 99)]
        public int Revenda { get; set; }

        /// <summary>
        /// Time de vendas (código)
        /// </summary>
        [Required][Range(0, 9999)]
        public int TimeVenda { get; set; }

        /// <summary>
        /// Descrição do time de vendas (nome)
        /// </summary>
        [Required]
        [MaxLength(40)]
        public string DesTimeVenda { get; set; } = null!;


        /// <summary>
        /// Ativo
        /// </summary>
        [Required]
        [RegularExpression("[SN]", ErrorMessage = "S --> Sim N --> Não")]
        public char Ativo { get; set; }
    }


    /// <summary>
    /// Classe de model de vendedores para fat time venda
    /// </summary>
    public class TimeVendaVendedores
    {
        /// <summary>
        /// Código do vendedor
        /// </summary>
        public int Vendedor { get; set; } = 0;
        /// <summary>
        /// Código do usuário
        /// </summary>
        public int Usuario { get; set; } = 0;
        /// <summary>
        /// Nome do usuário
        /// </summary>
        public string Nome { get; set; } = null!;
        /// <summary>
        /// Nome do departamento
        /// </summary>
        public string NomeDepartamento { get; set; } = null!;
    }

    /// <summary>
    /// Classe para o comando selRegistro da tabela de fat time venda vendedor
    /// </summary>
    public class SelRegistroTimeVendaVendedor
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Código da revenda
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        /// Código da Time de venda
        /// </summary>
        public int TimeVenda { get; set; }
    }

    /// <summary>
    /// Classe para o comando selRegistro das revendas do fat time venda
    /// </summary>
    public class SelRegistroTimeVendaRevendas
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        public int Empresa { get; set; }       
        /// <summary>
        /// Código das revendas que os registros estão
        /// </summary>
        public string? RevendasSelecionadas { get; set; }

         /// <summary>
        /// Código do registro Time de Venda que foi selecionado
        /// </summary>
        public string? Selecionados { get; set; }
    }

    /// <summary>
    /// Classe de chave valor para comando fat time venda
    /// </summary>
    public class FatTimeVendaChaveValorModel
    {
        /// <summary>
        /// codigo do time Venda
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int TimeVenda { get; set; }

        /// <summary>
        /// descrição do time venda
        /// </summary>
        [Required]
        [MaxLength(40)]
        public string? DesTimeVenda { get; set; }
    }


    /// <summary>
    /// classe de parametros para fat time venda sel registro de usuário.
    /// </summary>
    public class FatTimeVendaSelRegistroUsuario : BuscaSelRegistro
    {
        /// <summary>
        /// empresa 
        /// </summary>
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// revenda
        /// </summary>
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]

        public int Revenda { get; set; }

        /// <summary>
        /// Código do usuário
        /// </summary>
        public int Usuario { get; set; }

        /// <summary>
        /// campo para parametro
        /// </summary>
        public bool MultiplaEscolha { get; set; } = false;
    }
}
