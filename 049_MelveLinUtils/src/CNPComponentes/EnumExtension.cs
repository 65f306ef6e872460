using System.ComponentModel;
using System.Reflection;
using MelveLin.Utils.Model;

namespace MelveLin.Utils.Enums
{
    /// <summary>
    /// Texts and select-list options made from enums: the text of an option is the member's
    /// [Description], or its name when it has none.
    /// </summary>
    public static class EnumExtension
    {
        /// <summary>
        /// The [Description] of the member (its name when there is none; null for a null value).
        /// A value that is no member (a plain cast of another number) gives the number as text.
        /// </summary>
        public static string ObterDescricao(this Enum valor)
        {
            if (valor == null)
                return null;

            var nome = valor.ToString();
            var campo = valor.GetType().GetField(nome);
            var descricao = campo?.GetCustomAttribute<DescriptionAttribute>(false);

            return descricao != null ? descricao.Description : nome;
        }

        /// <summary>
        /// The member's number (e.g. 7 for StProvidenciaEnun.ItemRequisitado), as stored in the
        /// database's numeric columns.
        /// </summary>
        public static int ObterValor(this Enum valor)
        {
            return Convert.ToInt32(valor);
        }

        /// <summary>
        /// One option per member, in declaration order: Valor is the member's number and Descricao
        /// its description.
        /// </summary>
        public static List<ListaSelectModel> ObterOpcoesSelectDeEnum<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T))
                .Cast<Enum>()
                .Select(e => new ListaSelectModel(Convert.ToInt32(e), e.ObterDescricao()))
                .ToList();
        }

        /// <summary>
        /// One option per member whose text is the member's own name, the code kept in the
        /// database's text columns (e.g. "N" for TipoVeiPedidoEnum.N), with its number as Valor.
        /// </summary>
        public static List<ListaSelectModel> ObterListaTextoOpcoesSelectDeEnum<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T))
                .Cast<Enum>()
                .Select(e => new ListaSelectModel(Convert.ToInt32(e), e.ToString()))
                .ToList();
        }
    }
}
