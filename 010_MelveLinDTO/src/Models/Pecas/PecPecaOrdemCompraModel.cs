/*
 * Extends the OrdemCompra line key with quantities, replacement cost, status and two descriptive
 * strings, each mapped to a column. The copy constructor fills a new instance from another one
 * field by field, and SubstituiItemPecPecaOrdemCompraModel builds on this shape.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecPecaOrdemCompraModel : PecPecaOrdemCompraBaseModel
    {
        public PecPecaOrdemCompraModel()
        {
        }

        /// <summary>
        /// Copies nine members, while DesItemEstoque and ItemEdicao are not copied and stay null. A
        /// null argument throws NullReferenceException at the first member read.
        /// </summary>
        public PecPecaOrdemCompraModel(PecPecaOrdemCompraModel pecaOrdemCompra)
        {
            this.Empresa = pecaOrdemCompra.Empresa;
            this.Revenda = pecaOrdemCompra.Revenda;
            this.Contato = pecaOrdemCompra.Contato;
            this.OrdemCompra = pecaOrdemCompra.OrdemCompra;
            this.ItemEstoque = pecaOrdemCompra.ItemEstoque;
            this.Quantidade = pecaOrdemCompra.Quantidade;
            this.QtdeInformada = pecaOrdemCompra.QtdeInformada;
            this.CustoReposicao = pecaOrdemCompra.CustoReposicao;
            this.Status = pecaOrdemCompra.Status;
        }

        [Column("CONTATO")]
        public Int64? Contato { get; set; }

        [Required]
        [Column("QUANTIDADE")]
        public double Quantidade { get; set; }

        [Required]
        [Column("QTDE_INFORMADA")]
        public double QtdeInformada { get; set; }

        [Column("CUSTO_REPOSICAO")]
        public double? CustoReposicao { get; set; }

        /// <summary>
        /// MaxLength(10) lets null through and rejects strings of 11 or more characters.
        /// </summary>
        [MaxLength(10)]
        [Column("STATUS")]
        public string? Status { get; set; }

        [MaxLength(10)]
        [Column("DES_ITEM_ESTOQUE")]
        public string? DesItemEstoque { get; set; }

        [MaxLength(10)]
        [Column("ITEM_EDICAO")]
        public string? ItemEdicao { get; set; }
    }
}
