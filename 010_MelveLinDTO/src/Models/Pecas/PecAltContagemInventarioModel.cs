/*
 * Inventory item row for editing counts: up to four regular and four boutique counts held as
 * strings, plus the adjustment quantity, count sequence, situation and the item's codes and
 * description.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecAltContagemInventarioModel
    {
        public string Contagem1 { get; set; }
        public string Contagem2 { get; set; }
        public string Contagem3 { get; set; }
        public string Contagem4 { get; set; }
        public string ContagemBoutique1 { get; set; }
        public string ContagemBoutique2 { get; set; }
        public string ContagemBoutique3 { get; set; }
        public string ContagemBoutique4 { get; set; }
        public string DesItemEstoque { get; set; }
        public int Empresa { get; set; }
        public string ItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        /// <summary>
        /// QtdeAjuste is the only numeric quantity here; the count strings must be parsed before
        /// arithmetic, while PecPutAltContagemInventarioModel carries them as double.
        /// </summary>
        public decimal QtdeAjuste { get; set; }
        public int Revenda { get; set; }
        public int SeqContagem { get; set; }
        public string Situacao { get; set; }
    }
}
