/*
 * Describes one branch a user can log into: its code, name, default flag, and the function ids and
 * operation names it allows.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using System.Collections.Generic;

namespace MelveLin.Geral
{
    /// <summary>
    /// Lista o Codigo e o Nome da Filial
    /// </summary>
    public class Filiais
    {
        /// <summary>
        /// Código da Filial
        /// </summary>
        public string CodigoFilial { get; set; }

        /// <summary>
        /// Nome da Filial
        /// </summary>
        public string NomeFilial { get; set; }

        public string Bandeira { get; set; }

        /// <summary>
        /// Seta a filial como Padrao
        /// </summary>
        public bool Padrao { get; set; }

        /// <summary>
        /// Habilita ou nao a funcionalidade PPSO
        /// </summary>
        public bool PPSoHabilitado { get; set; }

        /// <summary>
        /// Lista de Funções que a filial tem acesso
        /// </summary>
        public List<int> Funcionalidades { get; set; }

        /// <summary>
        /// Lista de Operações da filial
        /// </summary>
        public List<string> Operacoes { get; set; }

        /// <summary>
        /// Construtor da Classe
        /// </summary>
        public Filiais()
        {
            // Both lists start empty rather than null, so callers can add to them or iterate over
            // them without a null check.
            Funcionalidades = new List<int>();
            Operacoes = new List<string>();
        }
    }
}
