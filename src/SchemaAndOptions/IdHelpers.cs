/*
 * Returns the given project id unchanged, or a fresh GUID string when it is null or empty.
 */
using System;

namespace SchemaAndOptions {
    internal static class IdHelpers {
        public static string GenerateId() => Guid.NewGuid().ToString();

        public static string GetOrCreateId(string projectId) {
            if (string.IsNullOrEmpty(projectId)) {
                return GenerateId();
            }

            return projectId;
        }

    }
}
