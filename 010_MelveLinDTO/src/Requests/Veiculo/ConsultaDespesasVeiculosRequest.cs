using MelveLin.DTO.Models.Geral;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo
{
    /// <summary>
    /// Filter set for the vehicle expense and revenue query; nearly every filter is nullable, so a
    /// property left unset is null.
    /// </summary>
    public class ConsultaDespesasVeiculosRequest
    {
        /// <summary>
        /// EMPRESA
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// REVENDA ORIGEM
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int RevendaOrigem { get; set; }
        /// <summary>
        /// PESQUISA
        /// </summary>
        public TipoGenericoModel Pesquisa { get; set; }
        /// <summary>
        /// PESQUISA CAIXA
        /// </summary>
        public string PesquisaCaixa { get; set; }
        /// <summary>
        /// OPCAO -> E: Estoque / V: Venda
        /// </summary>
        [RegularExpression(@"[EV]", ErrorMessage = "O campo {0} aceita: E-> Estoque V-> Vendas. ")]
        public char? Opcao { get; set; }
        /// <summary>
        /// SITUACAO
        /// </summary>
        public string Situacao { get; set; }
        /// <summary>
        /// DISPONIBILIDADE -> E: Estoque / V: VENDIDOS / F: Indisponíveis.
        /// </summary>
        [RegularExpression(@"[EVF]", ErrorMessage = "O campo {0} aceita: E-> Disponíveis V-> Vendidos F-> Indisponíveis. ")]
        public char? Disponibilidade { get; set; }
        /// <summary>
        /// NOVO/USADO -> N: Novo / U: Usado / T: Todos.
        /// </summary>
        [RegularExpression(@"[NUT]", ErrorMessage = "O campo {0} aceita: N-> Novo U-> Usado T-> Todos. ")]
        public char? NovoUsado { get; set; }
        /// <summary>
        /// CONSIDERAR VENDA DIRETA -> S: Sim / N: Não.
        /// </summary>
        [RegularExpression(@"[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? ConsiderarVendaDireta { get; set; }
        /// <summary>
        /// CONSIDERAR VALOR -> S: Sim / N: Não.
        /// </summary>
        [RegularExpression(@"[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? ConsiderarValor { get; set; }
        /// <summary>
        /// CONSIDERAR REVENDA -> N: Nota Fiscal / O: Origem Venda.
        /// </summary>
        [RegularExpression(@"[NO]", ErrorMessage = "O campo {0} aceita: N-> Nota Fiscal O-> Origem Venda. ")]
        public char? ConsiderarRevenda { get; set; }
        /// <summary>
        /// LISTAR DESPESAS/RECEITAS -> S: Sim / N: Não.
        /// </summary>
        [RegularExpression(@"[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? ListarDespesaReceitas { get; set; }
        /// <summary>
        /// LISTAR PARÂMETROS GERAÇÃO -> S: Sim / N: Não.
        /// </summary>
        [RegularExpression(@"[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? ListarParametrosGeracao { get; set; }
        /// <summary>
        /// PERÍODO COMPRA -> Data Inicial
        /// </summary>
        public DateTime? DtaInicialPeriodoCompra { get; set; }
        /// <summary>
        /// PERÍODO COMPRA -> Data Final
        /// </summary>
        public DateTime? DtaFinalPeriodoCompra { get; set; }
        /// <summary>
        /// PERÍODO VENDA -> Data Inicial
        /// </summary>
        public DateTime? DtaInicialPeriodoVenda { get; set; }
        /// <summary>
        /// PERÍODO VENDA -> Data Final
        /// </summary>
        public DateTime? DtaFinalPeriodoVenda { get; set; }
        /// <summary>
        /// VALOR COMPRA -> Valor Inicial
        /// </summary>
        public decimal? ValCompraInicial { get; set; }
        /// <summary>
        /// VALOR COMPRA -> Valor Final
        /// </summary>
        public decimal? ValCompraFinal { get; set; }
        /// <summary>
        /// VALOR VENDA -> Valor Inicial
        /// </summary>
        public decimal? ValVendaInicial { get; set; }
        /// <summary>
        /// VALOR VENDA -> Valor Final
        /// </summary>
        public decimal? ValVendaFinal { get; set; }
        /// <summary>
        /// COMBUSTIVEL - > G: Gasolina / D: Diesel / E: Etanol / F: Flex-Fuel / N: Elétrico /H: Hibrido
        /// </summary>
        public char? Combustivel { get; set; }
        /// <summary>
        /// DEPARTAMENTO (2/REVENDA)
        /// </summary>
        public string Departamento { get; set; }
        /// <summary>
        /// EMPRESA (Controle 178) - {EMPRESA284 REVENDA284} 
        /// </summary>
        public string EmpresaRevenda284 { get; set; }
        /// <summary>
        /// EMPRESA (Controle 178) - {EMPRESA284}
        /// </summary>
        public string Empresa284 { get; set; }
        /// <summary>
        /// EMPRESA (Controle 178) - {REVENDA284}
        /// </summary>
        public string Revenda284 { get; set; }
        /// <summary>
        /// DESPESAS
        /// </summary>
        [Range(0, 99999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int? Despesas { get; set; }
        /// <summary>
        /// PERÍODO DESPESA/RECEITA -> Data Inicial
        /// </summary>
        public DateTime? DtaInicialPeriodoDespesaReceita { get; set; }
        /// <summary>
        /// PERÍODO DESPESA/RECEITA -> Data Final
        /// </summary>
        public DateTime? DtaFinalPeriodoDespesaReceita { get; set; }

        /// <summary>
        /// StringLength rejects a Marca longer than 8 characters; null passes because the attribute
        /// does not validate null.
        /// </summary>
        [StringLength(8, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string Marca { get; set; }

        /// <summary>
        /// Familia and Modelo carry no length or format rule, so any string, including empty,
        /// reaches the query.
        /// </summary>
        public string Familia { get; set; }

        public string Modelo { get; set; }
        /// <summary>
        /// VENDEDOR
        /// </summary>
        public string Vendedor { get; set; }

        /// <summary>
        /// RECEITAS
        /// </summary>
        public string Receitas { get; set; }
        /// <summary>
        /// LISTAR TODOS OS VEICULOS -> S: Sim / N: Não.
        /// </summary>
        [RegularExpression(@"[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? ListarTodosVeiculos { get; set; }
        /// <summary>
        /// DIAS ESTOQUE 0 A 15 -> S: Sim / N: Não.
        /// </summary>
        [RegularExpression(@"[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? DiasEstoque0A15 { get; set; } = 'N';
        /// <summary>
        /// DIAS ESTOQUE 16 A 30 -> S: Sim / N: Não.
        /// </summary>
        [RegularExpression(@"[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? DiasEstoque16A30 { get; set; } = 'N';
        /// <summary>
        /// DIAS ESTOQUE 31 A 60 -> S: Sim / N: Não.
        /// </summary>
        [RegularExpression(@"[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? DiasEstoque31A60 { get; set; } = 'N';
        /// <summary>
        /// DIAS ESTOQUE 61 A 90 -> S: Sim / N: Não.
        /// </summary>
        [RegularExpression(@"[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? DiasEstoque61A90 { get; set; } = 'N';
        /// <summary>
        /// DIAS ESTOQUE MAIOR 90 -> S: Sim / N: Não.
        /// </summary>
        [RegularExpression(@"[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? DiasEstoqueMaior90 { get; set; } = 'N';
        /// <summary>
        /// Totalizar Despesas e Receitas: -> S: Sim / N: Não.
        /// </summary>
        [RegularExpression(@"[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? TotalizarDespesasReceitas { get; set; } = 'N';
    }
}
