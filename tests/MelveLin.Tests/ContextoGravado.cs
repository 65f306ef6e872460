using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Tests
{
    /// <summary>
    /// A stand-in for IMelveLinDbContext that records every call whose first argument is SQL text
    /// as (method, SQL, parameters) and answers what the test sets: IsOracle, answers by return
    /// type, empty lists or new objects instead of null, and a stop at the call named in PararEm.
    /// Anything else gets the default of its type.
    /// </summary>
    public class ContextoGravado : DispatchProxy
    {
        public List<(string Metodo, string Sql, object Parametros)> Comandos = new List<(string, string, object)>();
        public bool Oracle;
        public Dictionary<Type, object> Respostas = new Dictionary<Type, object>();
        public bool ListasVazias;
        public bool ObjetosVazios;
        public string PararEm;

        public List<string> Sql => Comandos.Select(c => c.Sql).ToList();
        public List<object> Parametros => Comandos.Select(c => c.Parametros).ToList();
        public IMelveLinDbContext Contexto => (IMelveLinDbContext)(object)this;

        public static ContextoGravado Novo() => (ContextoGravado)(object)DispatchProxy.Create<IMelveLinDbContext, ContextoGravado>();

        /// <summary>A module made without its constructor, whose modules would open the configured database.</summary>
        public static T Modulo<T>(IMelveLinDbContext contexto) where T : BaseModulo =>
            NoContexto((T)RuntimeHelpers.GetUninitializedObject(typeof(T)), contexto);

        /// <summary>The module, with its context replaced.</summary>
        public static T NoContexto<T>(T modulo, IMelveLinDbContext contexto) where T : BaseModulo
        {
            typeof(BaseModulo).GetField("_dbContext", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(modulo, contexto);
            return modulo;
        }

        protected override object Invoke(MethodInfo metodo, object[] args)
        {
            if (args.Length > 0 && args[0] is string sql)
                Comandos.Add((metodo.Name, sql, args.Length > 1 ? args[1] : null));
            if (metodo.Name == PararEm)
                throw new Parada();
            if (metodo.Name == nameof(IMelveLinDbContext.IsOracle))
                return Oracle;
            var tipo = metodo.ReturnType;
            if (Respostas.TryGetValue(tipo, out var resposta))
                return resposta;
            if (tipo == typeof(void))
                return null;
            if (tipo.IsValueType
                || ListasVazias && tipo.IsGenericType && tipo.GetGenericTypeDefinition() == typeof(List<>)
                || ObjetosVazios && tipo != typeof(string) && tipo.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(tipo);
            return null;
        }

        /// <summary>Thrown at the call named in PararEm, to stop a step at the statement a test reads.</summary>
        public class Parada : Exception
        {
        }
    }
}
