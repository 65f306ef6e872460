/*
 * Parses an ETC line of at least 74 characters into two single-character codes, a two-character
 * ScaTransacao, a 20-character ScaPecas, a seven-digit Quantidade and a 40-character Mensagem.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEtcModel
    {
        public string Fixo { get; set; } = "ETC";
        public ScaSegmentoEtcModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            // char.Parse on a one-character substring cannot fail, so Movimento and Procedencia
            // take whatever character sits at offsets 3 and 6, without comparison to the codes
            // listed in the comments.
            Movimento = char.Parse(linhaArq.Substring(3, 1));
            ScaTransacao = linhaArq.Substring(4, 2);
            Procedencia = char.Parse(linhaArq.Substring(6, 1));
            ScaPecas = linhaArq.Substring(7, 20);
            Quantidade = int.Parse(linhaArq.Substring(27, 7));
            Mensagem = linhaArq.Substring(34, 40);
        }
        //Manutenção de Compromisso
        public char Movimento { get; set; } //Incluir (I) ou Cancelar (E)
        [MaxLength(3)]
        public string ScaTransacao { get; set; }
        //Procedência do pedido
        //F - Fábrica
        //E - Estoque
        public char Procedencia { get; set; }
        [MaxLength(20)]
        public string ScaPecas { get; set; }
        public int Quantidade { get; set; }
        [MaxLength(40)]
        public string Mensagem { get; set; }
    }
}
