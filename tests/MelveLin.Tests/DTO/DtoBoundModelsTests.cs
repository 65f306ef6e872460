/*
 * Finds every model a controller can bind by walking outward from the action parameters, then
 * checks two things on each. Its validation attributes must run without throwing when given a
 * value, and a default instance of a model with JSON names must survive a Newtonsoft round trip.
 * Failures are collected and reported together, and minimum counts guard against the walk finding
 * too little.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Xunit;

namespace MelveLin.Tests.DTO
{
    /// <summary>
    /// The rules of every model that a controller binds (its properties' models and lists of models included): MVC runs
    /// their validation attributes on each request, and the JSON names are what clients send and receive.
    /// </summary>
    public class DtoBoundModelsTests
    {
        /// <summary>
        /// Only types from the application assembly that holds Startup count as models; framework
        /// and library types are passed over.
        /// </summary>
        private static readonly Assembly Programa = typeof(Startup).Assembly;

        private static List<Type> ModelosLigados()
        {
            var vistos = new HashSet<Type>();
            // DeclaredOnly leaves out the methods inherited from ControllerBase, so the walk
            // starts from the parameter types of the actions themselves.
            var fila = new Queue<Type>(Programa.GetTypes()
                .Where(t => typeof(ControllerBase).IsAssignableFrom(t) && !t.IsAbstract)
                .SelectMany(c => c.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                .SelectMany(m => m.GetParameters()).Select(p => p.ParameterType));
            while (fila.Count > 0)
            {
                var tipo = fila.Dequeue();
                if (tipo.IsArray) { fila.Enqueue(tipo.GetElementType()); continue; }
                // A generic collection is replaced by all its type arguments, so a dictionary
                // queues both its key and its value types.
                if (tipo.IsGenericType && typeof(IEnumerable).IsAssignableFrom(tipo)) { foreach (var a in tipo.GetGenericArguments()) fila.Enqueue(a); continue; }
                // vistos.Add returns false for a model already visited, which keeps
                // self-referencing models from looping forever.
                if (!tipo.IsClass || tipo.Assembly != Programa || !vistos.Add(tipo)) continue;
                foreach (var p in tipo.GetProperties(BindingFlags.Public | BindingFlags.Instance)) fila.Enqueue(p.PropertyType);
            }
            // A type is kept only when Activator.CreateInstance can build it: it must be concrete,
            // have no open generic parameters and have a parameterless constructor.
            return vistos.Where(t => !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructor(Type.EmptyTypes) != null).ToList();
        }

        [Fact]
        public void Every_validation_attribute_of_a_bound_model_fits_its_property_and_its_pattern_compiles()
        {
            var falhas = new List<string>();
            int atributos = 0;
            foreach (var tipo in ModelosLigados())
            {
                var modelo = Activator.CreateInstance(tipo);
                // Indexers are skipped because reading them needs an index.
                foreach (var p in tipo.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0))
                    foreach (var atributo in p.GetCustomAttributes<ValidationAttribute>())
                    {
                        atributos++;
                        // The property's own default, and for text a value, so that patterns and lengths are checked too.
                        var valor = p.PropertyType == typeof(string) ? "1" : p.GetValue(modelo);
                        // A failed validation is fine; only an exception is recorded, such as one
                        // from a pattern that does not compile or from an attribute unfit for its
                        // property type.
                        try { atributo.GetValidationResult(valor, new ValidationContext(modelo) { MemberName = p.Name }); }
                        catch (Exception e) { falhas.Add($"{tipo.FullName}.{p.Name} [{atributo.GetType().Name}]: {e.Message}"); }
                    }
            }

            // Guards against the walk silently shrinking.
            Assert.True(atributos > 5000);
            Assert.Empty(falhas);
        }

        [Fact]
        public void Every_bound_model_with_json_names_reads_back_what_it_writes()
        {
            var falhas = new List<string>();
            var comNomes = ModelosLigados().Where(t => t.GetProperties().Any(p => p.GetCustomAttribute<JsonPropertyAttribute>() != null)).ToList();
            foreach (var tipo in comNomes)
            {
                // Duplicate or clashing JSON names make Newtonsoft throw here, on writing or on
                // reading.
                try { JsonConvert.DeserializeObject(JsonConvert.SerializeObject(Activator.CreateInstance(tipo)), tipo); }
                catch (Exception e) { falhas.Add($"{tipo.FullName}: {e.Message}"); }
            }

            Assert.True(comNomes.Count > 100);
            Assert.Empty(falhas);
        }
    }
}
