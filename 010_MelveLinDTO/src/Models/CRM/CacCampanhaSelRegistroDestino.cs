using System;
using System.ComponentModel.DataAnnotations;
using MelveLin.Infra;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.CRM
{
    public class CacCampanhaSelRegistroDestino : BuscaSelRegistro
    {
        /// <summary>
        /// Range check only; no Required, so 0 is accepted.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// When true, the search allows several records to be chosen.
        /// </summary>
        public bool MultiplaEscolha { get; set; }

        /// <summary>
        /// Tipologia dos documentos que devem ser retornados na busca
        /// V : Venda
        /// R : Reserva
        /// P : Pedido
        /// E : Ensaios
        /// A : Atendimentos(Fat.Direto)
        /// M : Mala Direta
        /// </summary>
        public List<char> Destino { get; set; }
    }
}
