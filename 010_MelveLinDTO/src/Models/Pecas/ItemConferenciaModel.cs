/*
 * Carries an item's quantity and checked quantity, keyed by Empresa, Revenda and ItemEstoque, plus
 * a nullable conference marker.
 */
namespace MelveLin.DTO.Models.Pecas {
    public class ItemConferenciaModel {
        public double Quantidade { get; set; }
        public double QtdConferida { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int ItemEstoque { get; set; }
        public char? Conferencia { get; set; }
        public string ItemEstoquePub { get; set; }
    }
}
