/*
 * JSON body posted to the news service to mark one news item as read, carrying the user, branch
 * and read time.
 */
using System;

namespace MelveLin.Geral.Modulos
{
    public class CorpoMovimento
    {
        public int id_novidade = -1;
        public String cnpj = String.Empty;
        public int? codigo_usuario;
        public String nome_usuario = String.Empty;
        public String nome_filial = String.Empty;
        /// <summary>
        /// Starts at the moment the object is built and is only replaced when the stored movement
        /// has its own read date.
        /// </summary>
        public DateTime? data_leitura = DateTime.Now;
        public int MovimentoId;
    }
}
