/*
 * Contract for fetching a complete object by integer Id.
 */
using System.Linq.Expressions;

namespace MelveLin.Utils;

public interface IGerTemplateHTMLModulo {
  object ObterCompleto(int Id);
}
