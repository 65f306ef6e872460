/*
 * Shapes customer remittance data. An operation location carries send and return transaction
 * types, and a customer row is tied to a location by IdLocalOperacao. A suggestion row compares
 * standard stock, customer quantity and suggested quantity per item. A counter-part line carries
 * DataAnnotations limits, which act only when something such as Validator or model binding runs
 * them; plain assignment never checks them.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaRemessaCwsResult
    {
        public int IdLocalOperacao { get; set; }
        public string DesLocalOperacao { get; set; }
        public string TipoTransacaoEnvio { get; set; }
        public string TipoTransacaoRetorno { get; set; }
        public string Inativo { get; set; }
        public string Observacao { get; set; }
    }

    public class ScaRemessaClienteCwsResult
    {
        public int Cliente { get; set; }
        public int IdClienteCws { get; set; }
        public string Nome { get; set; }
        public int IdLocalOperacao { get; set; }
        public DateTime DtaCadastro { get; set; }
        public string Observacao { get; set; }
        public string Cpf { get; set; }
        public string Cgc { get; set; }
        public int DddTelefone { get; set; }
        public int Telefone { get; set; }
        public int DddCelular { get; set; }
        public int Celular { get; set; }
        public string MunicipioEntrega { get; set; }
        public string LogradouroEntrega { get; set; }

    }

    public class ScaRemessaSugestaoCwsResult
    {
        /// <summary>
        /// Ordem is nullable, so a row may carry no order value.
        /// </summary>
        public int? Ordem { get; set; }
        public int IdClienteCWS { get; set; }
        public int Cliente { get; set; }
        public string ItemEstoquePub { get; set; }
        public double QtdEstoquePadrao { get; set; }
        public double QtdCliente { get; set; }
        public double QtdeSugestao { get; set; }
        public string DesItemEstoque { get; set; }
        public double PrecoAVista { get; set; }
        public double PrecoPublicoAtual { get; set; }
        public string UnidadeMedida { get; set; }

    }

    public class ScaPecaBalcaoCwsResult
    {
        /// <summary>
        /// Validation limits the counter-service number to 0 through 9999999999, a range that needs
        /// long rather than int.
        /// </summary>
        [Required]
        [Range(0, 9999999999)]
        public long AtendeBalcao { get; set; }
        [Range(0, 9999999)]
        public int ItemEstoque { get; set; }
        public double Quantidade { get; set; }
        public double ValorUnitario { get; set; }
        public double Desconto { get; set; }
        public double? DescontoBeltaroPromo { get; set; }
        public int? ContadorItem { get; set; }
        public int? CodigoItemPedidoCompra { get; set; } = null;
        /// <summary>
        /// At most 37 characters; null passes because MaxLength only checks values that are
        /// present.
        /// </summary>
        [MaxLength(37)]
        public string OrdemCompraCliente { get; set; } = null;
        public int? NroSolicitacao { get; set; } = null;
        public int? Kit { get; set; }
        public char? KitEditavel { get; set; } = null;
        /// <summary>
        /// PermitirItemCoringa defaults to false. The initializers set to null only restate the
        /// default for nullable members.
        /// </summary>
        public bool PermitirItemCoringa { get; set; } = false;
        public string ItemCoringa { get; set; } = null;
        public long? Aprovacao { get; set; }= null;
    }
}
