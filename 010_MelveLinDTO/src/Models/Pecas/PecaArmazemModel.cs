/*
 * Keys a stock item by company, Revenda, item code, month and year. EncomendaModel inherits this
 * key.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecaArmazemModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int ItemEstoque { get; set; }

        public int Mes { get; set; }

        public int Ano { get; set; }
    }
}
