/*
 * Holds four integer counters: an overall total, plus notification, approval and Correio totals.
 */
namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class NovasNotificacoesModel
    {
        public int Total { get; set; }
        public int TotalNotifica { get; set; }
        public int TotalAprovacao { get; set; }
        public int TotalCorreio { get; set; }
    }   
}
