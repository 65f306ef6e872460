/*
 * Part line of a kit, adding the stock item, its public code and description, quantity, unit and
 * current public price, and a brand code and name to the shared kit key.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ManutencaoAtendimentoKitPeca : ManutencaoAtendimentoKitPadrao
    {
        public int ItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValUnitario { get; set; }
        public decimal PrecoPublicoAtual { get; set; }

        /// <summary>
        /// Validation caps Marca at 4 and NomeMarca at 40 characters.
        /// </summary>
        [MaxLength(4)]
        public string Marca { get; set; }

        [MaxLength(40)]
        public string NomeMarca { get; set; }

    }
}
