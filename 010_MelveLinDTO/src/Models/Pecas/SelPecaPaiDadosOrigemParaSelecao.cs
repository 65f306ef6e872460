/*
 * Describes an item as it arrives for insertion into a selection: stock code, quantity, unit
 * value, discounts, kit, request and approval data. SelPecaPaiSelectionModel derives from it and
 * copies these fields in its Inicializa method. SelPecaPaiDadosSelecaoEmAberto separately
 * describes an open selection entry with user, counter, order, block state and last edit time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiDadosOrigemParaSelecao
    {
        /// <summary>
        /// Stores the inverse of IndTot, where 0 means true and 1 false. The constructor sets 1, so
        /// a new instance reports IndTot as false.
        /// </summary>
        private int _indTot;

        public SelPecaPaiDadosOrigemParaSelecao()
        {
            _indTot = 1;
        }

        [Range(0, 9999999, ErrorMessage = "Código do Item deve ter um máximo de 7 digitos.")]
        public int ItemEstoque { get; set; }
        public double Quantidade { get; set; }
        public double ValorUnitario { get; set; }
        public double Desconto { get; set; }
        public double? DescontoBeltaroPromo { get; set; }
        /// <summary>
        /// Divides the promotional discount by the quantity and passes the result through
        /// Trunca(4), so 10 over 2 units gives 5. It yields 0 when the discount is null or not
        /// positive, or when the quantity is not positive, which also avoids dividing by zero.
        /// </summary>
        public double DescontoUnitarioBeltaroPromo => (DescontoBeltaroPromo ?? 0) > 0 && Quantidade > 0 ? ((DescontoBeltaroPromo ?? 0) / Quantidade).Trunca(4) : 0;
        public int? ContadorItem { get; set; }
        public int? CodigoItemPedidoCompra { get; set; }
        [MaxLength(37)]
        public string OrdemCompraCliente { get; set; }

        public int? NroSolicitacao { get; set; }

        public int? Kit { get; set; }
        public char? KitEditavel { get; set; }
        public bool PermitirItemCoringa { get; set; }
        public string ItemCoringa { get;  set; }
        public long? Aprovacao { get; set; }


        public bool IndTot
        {
            get => _indTot == 0;
            set => _indTot = value ? 0 : 1;
        }

        /// <summary>
        /// Returns the raw stored value: 0 when IndTot is true and 1 otherwise.
        /// </summary>
        public int GetIndTotAsInt()
        {
            return _indTot;
        }

        public int Gratuidade { get; set; }
    }

    public class SelPecaPaiDadosSelecaoEmAberto
    {
        public string Nome { get; set; }
        public int CodigoUsuario { get; set; }
        public int ContadorItem { get; set; }
        public int Ordem { get; set; }
        public string Bloqueado { get; set; }
        public DateTime DataUltimaEdicao { get; set; }
    }
}
