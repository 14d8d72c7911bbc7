/*
 * Reveals text one character at a time. Update shows the next character, captures its four
 * vertices and restarts the "Text" animator state. animateLetterIntoPlace then applies the
 * animated translate offset to that letter each frame until translate returns to zero, which
 * advances the count. Start must fill characterCount before Update can compare against it. A
 * separate coroutine fades characters out in a rolling window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CutsceneTextController : MonoBehaviour {
  private TMP_Text textMeshProText;
  private bool hasTextChanged;
  private Animator animator;
  private int characterCount;
  private Vector3[] vertices;
  private TMP_CharacterInfo characterInfo;
  private TMP_MeshInfo[] meshInfo;
  private int vertexIndex;
  private bool animationFinished;
  public Color ColorTint;

  /// <summary>
  /// One-based index of the letter being revealed; maxVisibleCharacters lagging below it starts the
  /// next letter.
  /// </summary>
  private int characterVisibleCount = 1;

  /// <summary>
  /// Holds the offset already added to the current letter, so each frame adds only the change.
  /// </summary>
  private Vector3 translatedSoFar = Vector3.zero;
  public Vector3 translate = Vector3.zero;
  public float FadeSpeed = 1f;
  public int RolloverCharacterSpread = 10;

  void Awake() {
    this.textMeshProText = this.GetComponent<TMP_Text>();
    animator = GetComponent<Animator>();
    textMeshProText.maxVisibleCharacters = 0;
  }

  void Start() {
    textMeshProText.ForceMeshUpdate();
    // Counted once the mesh update has filled the text info; in Awake it is not generated yet.
    characterCount = textMeshProText.textInfo.characterCount;
  }

  void Update() {
    if (textMeshProText.maxVisibleCharacters != characterCount){
      // This is true once, right after the count is raised: with 2 visible and a count of 3, the
      // third letter is shown and its vertices are captured.
      if (textMeshProText.maxVisibleCharacters < characterVisibleCount) {
        textMeshProText.ForceMeshUpdate();
        textMeshProText.maxVisibleCharacters = characterVisibleCount;
        vertices = textMeshProText.mesh.vertices;
        characterInfo = textMeshProText.textInfo.characterInfo[characterVisibleCount - 1];
        meshInfo = textMeshProText.textInfo.meshInfo;

        vertexIndex = characterInfo.vertexIndex;

        translatedSoFar = Vector3.zero;
        animator.Play("Text", -1, 0);
      } else if (characterCount > characterVisibleCount) {
        // letter finished animating so we clear the last one and animate the new one
        animateLetterIntoPlace();
      }
    }

    if (animationFinished) {
      characterVisibleCount++;
      animationFinished = false;
    }

  }

  private void revealText() {
    characterVisibleCount = 1;
  }

  private void beginAnimation() {
  }

  private void animateLetterIntoPlace() {
    textMeshProText.ForceMeshUpdate();
    if (animationFinished == false) {
      // Adding translate minus what was already applied keeps the net offset equal to translate.
      // For example, if translate goes from (0,2,0) to (0,1,0), the second frame adds (0,-1,0).
      vertices[vertexIndex + 0] += translate - translatedSoFar;
      vertices[vertexIndex + 1] += translate - translatedSoFar;
      vertices[vertexIndex + 2] += translate - translatedSoFar;
      vertices[vertexIndex + 3] += translate - translatedSoFar;
      translatedSoFar = translate;
      for (int i = 0; i < meshInfo.Length; i++) {
        // mesh.vertices handed out a copy, so the moved copy is what the first mesh gets.
        meshInfo[i].mesh.vertices = i == 0 ? vertices : meshInfo[i].vertices;
        textMeshProText.UpdateGeometry(meshInfo[i].mesh, i);
      }
      // The letter counts as placed only when the animated offset is exactly zero again.
      if (translatedSoFar == Vector3.zero) {
        animationFinished = true;
      }
    }

  }

  IEnumerator AnimateVertexColors() {
    textMeshProText.ForceMeshUpdate();
    TMP_TextInfo textInfo = textMeshProText.textInfo;

    int currentCharacter = 0;
    int startingCharacterRange = currentCharacter;
    bool isRangeMax = false;

    while (!isRangeMax) {
      int characterCount = textInfo.characterCount;

      // A spread of 10 gives 255/10 = 25 per step, so a fully opaque character reaches zero after
      // eleven steps.
      byte fadeSteps = (byte)Mathf.Max(1, 255 / RolloverCharacterSpread);

      for (int i = startingCharacterRange; i < currentCharacter + 1; i++) {
        if (textInfo.characterInfo[i].isVisible == false) continue;

        int materialIndex = textInfo.characterInfo[i].materialReferenceIndex;
        Color32[] vertexColors = textInfo.meshInfo[materialIndex].colors32;
        int characterVertexIndex = textInfo.characterInfo[i].vertexIndex;

        byte alpha = (byte)Mathf.Clamp(vertexColors[characterVertexIndex].a - fadeSteps, 0, 255);
        vertexColors[characterVertexIndex + 0].a = alpha;
        vertexColors[characterVertexIndex + 1].a = alpha;
        vertexColors[characterVertexIndex + 2].a = alpha;
        vertexColors[characterVertexIndex + 3].a = alpha;

        // Every channel is multiplied by ColorTint on each step, alpha included, so the tint
        // compounds over passes.
        vertexColors[characterVertexIndex + 0] = (Color)vertexColors[characterVertexIndex + 0] * ColorTint;
        vertexColors[characterVertexIndex + 1] = (Color)vertexColors[characterVertexIndex + 1] * ColorTint;
        vertexColors[characterVertexIndex + 2] = (Color)vertexColors[characterVertexIndex + 2] * ColorTint;
        vertexColors[characterVertexIndex + 3] = (Color)vertexColors[characterVertexIndex + 3] * ColorTint;

        // A character at zero alpha moves the window start past it. Once all characters are
        // cleared, the colours are pushed, and after a pause ForceMeshUpdate rebuilds the mesh
        // before the loop restarts.
        if (alpha == 0) {
          startingCharacterRange += 1;
          if (startingCharacterRange == characterCount) {
            textMeshProText.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);

            yield return new WaitForSeconds(1f);

            textMeshProText.ForceMeshUpdate();

            yield return new WaitForSeconds(1f);

            currentCharacter = 0;
            startingCharacterRange = 0;
          }
        }
        
      }

      textMeshProText.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);

      if (currentCharacter + 1 < characterCount) currentCharacter += 1;
      // With FadeSpeed 1, each step waits 0.24 seconds.
      yield return new WaitForSeconds(0.25f - FadeSpeed * 0.01f);
    }
  }
}
