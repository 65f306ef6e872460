using MelveLin.DTO.Results.Geral;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    /// <summary>
    ///     Classe para resultados do dashboards
    /// </summary>
    public class ResultadoBuscaDashboard
    {

        /// <summary>
        ///     Construtor Default
        /// </summary>
        public ResultadoBuscaDashboard()
        {
            // Menus starts empty so callers can add entries at once; CodigoUsuario starts at 0.
            this.Menus = new List<RespostaDashboard>();
        }

        /// <summary>
        ///     Código do Usuário
        /// </summary>
        public int CodigoUsuario { get; set; }
        /// <summary>
        ///     Resposta de Dashboards
        /// </summary>
        public List<RespostaDashboard> Menus { get; set; }
    }

    /// <summary>
    ///     Classe para Resposta de Dashboard
    /// </summary>
    public class RespostaDashboard
    {
        /// <summary>
        ///     Código do Menu
        /// </summary>
        public string CodigoMenu { get; set; }
        /// <summary>
        ///     Descrição do Menu
        /// </summary>
        public string DescricaoMenu { get; set; }
        /// <summary>
        ///     Usuário possui permissão ao Menu Flag
        /// </summary>
        public string UsuarioPossuiMenu { get; set; }
    }
}
