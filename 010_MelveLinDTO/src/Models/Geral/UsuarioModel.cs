/*
 * Declares plain request and response shapes for users, their menus and menu copying, with no
 * behavior of their own. UsuarioMenusModel nests a UsuarioInfoModel and a list of MenuModel for
 * one user. The only validation attributes are Required on int properties, which an int always
 * satisfies, so an omitted value arrives as 0 rather than failing.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils.Attributes;
using Newtonsoft.Json.Linq;

namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Declares no members, so an instance carries no data.
    /// </summary>
    public class GerUsuarioModel
    {

    }

    public class UsuarioLoginModel
    {
        public int Usuario { get; set; }
        
        public string Login { get; set; }
    }


    public class UsuarioInfoModel
    {
        public int Usuario { get; set; }
        
        public string Login { get; set; }
        
        public string Nome { get; set; }
        
        public string Senha { get; set; }
    }

    /// <summary>
    /// Uses int where GerUsuarioMenuModel uses decimal; an explicit cast from decimal drops the
    /// fraction, so 3.7 becomes 3, and throws OverflowException outside the int range.
    /// </summary>
    public class MenuModel
    {

        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Menu { get; set; }

        public string Des_Menu { get; set; }

    }

    public class CopiaMenuModel
    {
        public int Usuario { get; set; }

        public string Login { get; set; }

        public string Nome { get; set; }

        /// <summary>
        /// Text here, while CopiaMenusUsuarios declares RevendaPadrao as int.
        /// </summary>
        public string RevendaPadrao { get; set; }
    }

    public class CopiaMenusUsuarios
    {
        public int RevendaPadrao { get; set; }
           
        public string CodUsuario { get; set; }

        public bool CopiarFuncoes { get; set; }

        public bool CopiarConfiguracoes { get; set; }

        public string SobrescreverMenu { get; set; }

        public string EmpresaRevenda { get; set; }

        public string PerguntaUsuarioSemRevendaPadrao { get; set; }
    }
        
    public class UsuarioMenusModel
    {
        public string DisplayId { get; set; }
        public UsuarioInfoModel Info { get; set; }
        /// <summary>
        /// Null until set, since nothing here creates the list.
        /// </summary>
        public List<MenuModel> Menus { get; set; }
    }

    
    public class UsuarioPermissaoMenusModel
    {
        public int Empresa { get; set; }
       
        public int Revenda { get; set; }
      
        public int Usuario { get; set; }
        
        /// <summary>
        /// Any IEnumerable&lt;int&gt; fits, including a lazy query that runs again each time it is
        /// enumerated.
        /// </summary>
        public IEnumerable<int> Menus { get; set; }
   
    }


    public class SelRegistroUsuarioOrigem
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public int TipoVendedor { get; set; }
        public string Selecionados { get; set; }
        public string RevendasSelecionadas { get; set; }
    }
    public class SelRegistroPreReservaVendedorRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        public string Selecionados { get; set; }
    
   
    }

    public class RetornaListaUsuariosRequest
    {
        [Required]
        public int Usuario { get; set; }

        public string EmpresaRevenda { get; set; }

        /// <summary>
        /// Defaults to false when not supplied.
        /// </summary>
        public bool ApenasVendedores { get; set; }
}
}
