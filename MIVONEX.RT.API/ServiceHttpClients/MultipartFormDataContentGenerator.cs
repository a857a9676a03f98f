/*
 * Collects delegates that each produce one HTTP content part and, on demand, assembles them into
 * one multipart form-data body under a fixed boundary; callers add parts with Add, then call
 * CreateGenerator.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using Newtonsoft.Json;

namespace MIVONEX.RT.API.ServiceHttpClients
{
    internal class MultipartFormDataContentGenerator
    {
        private readonly string _boundary;
        private List<Func<HttpContent>> _generators = new List<Func<HttpContent>>();

        public MultipartFormDataContentGenerator(string boundary)
        {
            _boundary = boundary;
        }

        public void Add(Func<HttpContent> contentGenerator)
        {
            _generators.Add(contentGenerator);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        internal Func<HttpContent> CreateGenerator()
        {
            // Each call builds a new form and invokes every stored delegate in the order added,
            // reading the list at call time, so parts added later are included.
            return () =>
                {
                    var multiPartForm = new MultipartFormDataContent(_boundary);
                    foreach (var generator in _generators)
                    {
                        multiPartForm.Add(generator.Invoke());
                    }
                    return multiPartForm;
                };
        }
    }


}
