using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Reflection;

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// Name of a model field as shown on screen, for validation messages: the Display name, else
    /// the DisplayName, else the property name.
    /// </summary>
    public static class HelperCampoTela
    {
        public static string GetNomeCampoTela<T, TCampo>(T model, Expression<Func<T, TCampo>> campo)
        {
            var corpo = campo.Body is UnaryExpression conversao ? conversao.Operand : campo.Body;
            if (corpo is not MemberExpression membro)
                return campo.ToString();

            return membro.Member.GetCustomAttribute<DisplayAttribute>()?.GetName()
                ?? membro.Member.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName
                ?? membro.Member.Name;
        }
    }
}
