/*
 * Serves as the base for HTML templates. A subclass supplies Dados, the template enum and the
 * module that loads stored templates. MontaHTML fetches the template by the enum's integer value
 * and reads its Html and Css properties by reflection. It passes them with Dados to
 * HTMLModulo.MontaHTML, and a failure is logged and becomes an empty string. The static
 * ObtemMacros(int) instead loads a system assembly named in the enum description and calls
 * ObtemMacros on a template module found by type name.
 */
using MelveLin.ExceptionManager;
using MelveLin.Infra.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace MelveLin.Utils
{
    public abstract class TemplateHTMLBase
    {
        public dynamic Dados;
        public TemplateHTMLEnum tipoTemplateEnum;
        public IGerTemplateHTMLModulo gerTemplateHtmlModulo;

        public List<string> ObtemMacros()
        {
            // Dados must implement IDictionary<string, object>, or the cast throws. Its keys are
            // returned as the macro names.
            return ((IDictionary<string, object>)Dados).Keys.ToList();
        }
        private object ObtemTemplate()
        {
            return gerTemplateHtmlModulo.ObterCompleto(Convert.ToInt32(tipoTemplateEnum));
        }
        /// <summary>
        /// Monta o template preenchido
        /// </summary>
        public string MontaHTML()
        {
            object template = ObtemTemplate();
            // Seeded with an Html entry so the catch block can still log something when
            // getPropertyValues fails before assigning.
            Dictionary<string, dynamic> Propriedades = new Dictionary<string, dynamic>() { { "Html", "Sem valor" } };
            if (template != null)
            {
                try
                {
                    Propriedades = CNPUtilsInfra.getPropertyValues(template);
                    // Propriedades["Css"] must be a List<string> or null at run time. A missing
                    // key throws, and the exception is logged by the catch block.
                    if (!string.IsNullOrEmpty(Propriedades["Html"]))
                    {
                        return HTMLModulo.MontaHTML(Propriedades["Html"], Dados, Propriedades["Css"]);
                    }
                }
                catch (Exception e)
                {
                    GravaLog(tipoTemplateEnum, Propriedades["Html"], e.Message);
                }
            }
            // Reached when there is no template, when Html is empty, or after a logged exception.
            return string.Empty;
        }
        /// <summary>
        /// Obtém as macros do template
        /// </summary>
        /// <param name="Id">Identificação do Template</param>
        public static object ObtemMacros(int Id)
        {
            // The description needs at least three ';'-separated parts. For "A;B;C" this loads
            // MelveLin.C.dll and looks up type MelveLin.C.Modulo.TemplateBModulo.
            string[] Descricoes = GetEnum(Id).ObterDescricao().Split(";");
            string tipoTemplateEnum = Descricoes[1];
            string sistema = Descricoes[2];
            string strPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); //Obter caminho onde o assembly se localiza
            // Cuts a leading URI prefix, if present, off the assembly directory before loading the
            // system DLL from it; the path and the backslash separator suit Windows only.
            if (strPath.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                strPath = CNPUtilsInfra.Copy(strPath, 6, strPath.Length);
            var assembly = Assembly.LoadFrom(strPath + "\\MelveLin." + sistema + ".dll");
            Type tType = assembly.GetType("MelveLin." + sistema + ".Modulo." + "Template" + tipoTemplateEnum + "Modulo");
            if (tType != null)
            {
                // Requires a public parameterless constructor, and the ObtemMacros method on that
                // type must take no arguments.
                object objTemplateModulo = tType.GetConstructor(new Type[] { }).Invoke(null);
                MethodInfo methodInfo = tType.GetMethod("ObtemMacros");
                return methodInfo.Invoke(objTemplateModulo, null);
            }
            throw new Exception("Template não encontrado");
        }
        /// <summary>
        /// Verifica se o Id existe no enum
        /// </summary>
        /// <param name="Id">Id do Template</param>
        public static TemplateHTMLEnum GetEnum(int Id)
        {
            TemplateHTMLEnum template = (TemplateHTMLEnum)Id;
            // Casting an int to an enum never fails for undefined values, so Id is looked up in
            // the enum's option list instead.
            if (EnumExtension.ObterOpcoesSelectDeEnum<TemplateHTMLEnum>().Find(e => e.Valor == Id) != null)
                return template;
            else
            {
                throw new BeltaroException("Id do template incorreto.");
            }
        }


        public void GravaLog(TemplateHTMLEnum template, string html, string erro)
        {
            // Records the template description, the HTML that failed and the error message, one
            // per line.
            var textoLog = $"Template: {template.ObterDescricao()}\r\n" +
                $"HTML: {html}\r\n" +
                $"Erro: {erro}";
            CNPUtils.GravaLogRequest(null, null, null, textoLog, "log_GeracaoTemplate");
        }
    }
}
