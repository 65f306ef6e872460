/*
 * Adds connection fields to the SFTP key; Porta is kept as text, while Usuario is an integer.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce
{
    public class PecIntegracoesSftpModel : PecIntegracoesSftpBaseModel
    {
        public string Descricao { get; set; }
        public string Host { get; set; }
        public string Porta { get; set; }
        public string Senha { get; set; }
        public int Usuario { get; set; }
    }
}
