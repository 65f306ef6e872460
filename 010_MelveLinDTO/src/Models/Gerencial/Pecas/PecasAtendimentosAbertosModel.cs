/*
 * Describes three shapes: a summary row, an item row with quantity, unit value, discount, total
 * and rentabilidade, and a request that adds empresa, revenda and atendeBalcao to
 * GerencialConsultaModel. Every property of the two row classes carries a Column attribute from
 * MelveLin.Utils with an upper-case name. The upper-case spelling lives in the attribute string,
 * not in the C# name, so renaming a property leaves that string unchanged.
 */
using System;

using MelveLin.Utils;



namespace MelveLin.DTO.Models.Gerencial.Pecas
{
    public class PecasAtendimentosAbertosModel
    {
        /// <summary>
        /// Declared as an int here, while the Veiculos models declare _OrdemLinha as a string.
        /// </summary>
        [Column("_ORDEMLINHA")]
        public int _OrdemLinha { get; set; }

        [Column("EMPRESA")]
        public int empresa { get; set; }

        [Column("REVENDA")]
        public int revenda { get; set; }

        [Column("CONTATO")]
        public int contato { get; set; }

        [Column("CONTATO_ORD")]
        public int contatoOrd { get; set; }

        [Column("ATENDE_BALCAO")]
        public int atendeBalcao { get; set; }

        [Column("CLIENTE")]
        public string cliente { get; set; }

        /// <summary>
        /// Each _ORD column is a separate property beside its plain one: contatoOrd is an int like
        /// contato, while clienteOrd and nomeVendedorOrd are strings.
        /// </summary>
        [Column("CLIENTE_ORD")]
        public string clienteOrd { get; set; }

        [Column("NOME_VENDEDOR")]
        public string nomeVendedor { get; set; }

        [Column("NOME_VENDEDOR_ORD")]
        public string nomeVendedorOrd { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so this property itself can never hold null.
        /// </summary>
        [Column("DTA_ABERTURA")]
        public DateTime dtaAbertura { get; set; }

        [Column("USUARIO")]
        public int usuario { get; set; }

        [Column("VALOR")]
        public double valor { get; set; }

    }

    public class PecasAtendimentosAbertosAnaliticoModel
    {
        [Column("ITEM_ESTOQUE_PUB")]
        public string itemEstoquePub { get; set; }

        [Column("DES_ITEM_ESTOQUE")]
        public string desItemEstoque { get; set; }

        [Column("QUANTIDADE")]
        public double quantidade { get; set; }

        [Column("VAL_UNITARIO")]
        public double valUnitario { get; set; }

        [Column("VAL_DESCONTO")]
        public double valDesconto { get; set; }

        [Column("VAL_TOTAL")]
        public double valTotal { get; set; }

        [Column("AUTORIZADO")]
        public string autorizado { get; set; }

        [Column("SOLICITACAO")]
        public string solicitacao { get; set; }

        [Column("RENTABILIDADE")]
        public double rentabilidade { get; set; }
    }

    /// <summary>
    /// Requests the item rows behind one summary row; its three fields match the empresa, revenda
    /// and atendeBalcao of PecasAtendimentosAbertosModel.
    /// </summary>
    public class ConsultaPecasAtendimentosAbertosItensModel : GerencialConsultaModel
    {
        public int empresa { get; set; }
        public int revenda { get; set; }
        public int atendeBalcao { get; set; }
    }
}
