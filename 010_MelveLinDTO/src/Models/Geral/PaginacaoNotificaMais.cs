/*
 * Holds one page of NotificaMaisNotificacoes together with the current page number and the total
 * page count.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class PaginacaoNotificaMais
    {
        public int BrirazoPagina { get; set;}
        public int PaginaAtual { get; set;}
        public int TotalPaginas { get; set;}
        /// <summary>
        /// UltimaPagina is read-only and returns TotalPaginas, so with 7 total pages the last page
        /// is 7.
        /// </summary>
        public int UltimaPagina
        {
            get => TotalPaginas;
        }
        public List<NotificaMaisNotificacoes> Mensagens { get; set; }
    }
}
