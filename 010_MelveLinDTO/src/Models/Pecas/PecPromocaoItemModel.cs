/*
 * Three shapes of a promotion item keyed by company, branch, promotion and stock item. One records
 * the promoted price, discount and sold quantity, and a smaller base form carries the current
 * public price and a criterion for confirming a selection. A return form adds description, stock,
 * dates, tax and alternative prices.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecPromocaoItemModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Promocao { get; set; }
        public int ItemEstoque { get; set; }
        public int Usuario { get; set; }
        public decimal PctPromocao { get; set; }
        public decimal PrecoPromocao { get; set; }
        public decimal QtdVendida { get; set; }
    }

    public class PecPromocaoItemBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Promocao { get; set; }
        public int ItemEstoque { get; set; }
        public decimal PrecoPublicoAtual { get; set; }
        public char Criterio { get; set; }
    }

    public class PecPromocaoItemReturnModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Promocao { get; set; }
        public int ItemEstoque { get; set; }
        public string? DesItemEstoque { get; set; }
        public string? ItemEstoquePub { get; set; }
        public string? Disponivel { get; set; }
        public string? DtaSaida { get; set; }
        public string? DtaUltCompra { get; set; }
        public string? ClassABC { get; set; }
        /// <summary>
        /// Criterio is a string here but a char in the base model, so moving values between them
        /// needs a conversion.
        /// </summary>
        public string Criterio { get; set; }
        public int CodigoTributacaoS { get; set; }
        public decimal PctPromocao { get; set; }
        public decimal PrecoPromocao { get; set; }
        public decimal PrecoPublicoAtual { get; set; }
        public decimal PrecoAlternativo { get; set; }
        public decimal AliquotaIPI { get; set; }
        public int? ItemEstoqueSubstituto { get; set; }
    }
}
