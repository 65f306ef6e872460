/*
 * Request body that is serialized to JSON when asking the news service for new items, filtered by
 * state and brand.
 */
using System;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Geral.Modulos
{
    public class CorpoBuscaNovidades
    {
        public int? idAntigo = -1;
        public Int32 codUsuario = -1;
        public String[] estado;
        public String[] marca;
    }
}
