/*
 * Offers extension methods on `RenderContextBase` that open disposable render-state scopes. A
 * scope pushes and sets only the shader, blend, rasterizer and depth-stencil states it is given.
 * On dispose it pops exactly those states, in the reverse order. Callers wrap drawing in a `using`
 * block so the context is restored even if drawing throws.
 */
using devDept.Graphics;
using System;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    public static class EntityRenderHelper
    {
        /// <summary>
        /// Shared face-culling state used by both custom-entity scopes below.
        /// </summary>
        public static readonly rasterizerStateType RasterizerStateType = rasterizerStateType.CullFrontFace;

        /// <summary>
        /// General form: a null argument leaves that state untouched and unpushed. Unlike the two
        /// helpers below, this one does not check the context for null.
        /// </summary>
        public static IDisposable BeginRenderScope(
            this RenderContextBase context,
            shaderType? shaderType,
            blendStateType? blendState,
            rasterizerStateType? cullState,
            depthStencilStateType? depthState = null)
        {
            return new EntityScope(context, shaderType, blendState, cullState, depthState);
        }

        /// <summary>
        /// Sets all four states, for drawing a custom entity with the shadow-map texture-array
        /// shader and a depth-less test.
        /// </summary>
        public static IDisposable BeginDrawCustomEntity(this RenderContextBase context)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));

            return new EntityScope(
                context,
                shaderType.Basic3DWithShadowMapTextureArray,
                blendStateType.EntityBlendMode,
                RasterizerStateType,
                depthStencilStateType.DepthLess);
        }

        /// <summary>
        /// Changes only the rasterizer state and keeps whatever shader, blend and depth states are
        /// already active.
        /// </summary>
        public static IDisposable BeginRenderCustomEntity(this RenderContextBase context)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));

            return new EntityScope(
                context,
                null,
                null,
                RasterizerStateType,
                null);
        }

        /// <summary>
        /// Each flag records whether the constructor pushed that state. This keeps pushes and pops
        /// balanced on the context's stacks.
        /// </summary>
        private sealed class EntityScope : IDisposable
        {
            private readonly RenderContextBase context;
            private readonly bool popShader;
            private readonly bool popBlendState;
            private readonly bool popRasterizerState;
            private readonly bool popDepthStencilState;

            public EntityScope(
                RenderContextBase context,
                shaderType? shaderType,
                blendStateType? blendState,
                rasterizerStateType? rasterizerState,
                depthStencilStateType? depthStencilState)
            {
                this.context = context;

                // Each state is pushed before it is set, so the previous value can be restored on
                // dispose.
                if (shaderType.HasValue)
                {
                    this.context.PushShader();
                    this.context.SetShader(shaderType.Value);
                    popShader = true;
                }
                if (blendState.HasValue)
                {
                    this.context.PushBlendState();
                    this.context.SetState(blendState.Value);
                    popBlendState = true;
                }
                if (rasterizerState.HasValue)
                {
                    this.context.PushRasterizerState();
                    this.context.SetState(rasterizerState.Value);
                    popRasterizerState = true;
                }
                if (depthStencilState.HasValue)
                {
                    this.context.PushDepthStencilState();
                    this.context.SetState(depthStencilState.Value);
                    popDepthStencilState = true;
                }
            }

            /// <summary>
            /// Pops in the reverse order of the pushes, depth-stencil first and shader last.
            /// Calling `Dispose` twice would pop twice, so a scope must be disposed once.
            /// </summary>
            public void Dispose()
            {
                if (popDepthStencilState) context.PopDepthStencilState();
                if (popRasterizerState) context.PopRasterizerState();
                if (popBlendState) context.PopBlendState();
                if (popShader) context.PopShader();
            }
        }
    }
}
